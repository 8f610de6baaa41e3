using System;
using System.IO;
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace ZenlaNix.SpotLight.UserControls
{
    /// <summary>
    /// Reads a saved mask document handed to the canvas as a packed stream (JsonApi) and hands it
    /// to the window that draws it (AssetLoaded).
    /// </summary>
    public class DavinciAssetLoader
    {
        public event Action<FillRectDataRoot> AssetLoaded;

        public void LoadDavinciAsset(Stream stream)
        {
            var data = JsonConvert.DeserializeObject<FillRectDataRoot>(JsonApi.JsonStringDecompress(stream));
            AssetLoaded?.Invoke(data);
        }
    }
}
