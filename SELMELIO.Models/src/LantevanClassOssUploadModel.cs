/*
 * Describes one file upload: device flag, source path, target file name, extra upload path and
 * transfer type.
 */
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    public class LantevanClassOssUploadModel
    {
        public DeviceFlags DeviceFlag { get; set; }
        public string SrcFullName { get; set; }
        public string FileName { get; set; }
        public string UploadSubjoinPath { get; set; }
        /// <summary>
        /// By default an upload overwrites the target and is sent as a file.
        /// </summary>
        public bool IsOverride { get; set; } = true;
        public TransferType TransType { get; set; } = TransferType.File;
    }
}
