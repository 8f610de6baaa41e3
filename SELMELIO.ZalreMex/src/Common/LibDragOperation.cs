using SELMELIO.ZalreMex.ViewModel;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 拖放准备: a drag of a tool carries its provider, which must name the tool and its source.
    /// </summary>
    public class LibDragOperation
    {
        public bool Prepare(ResDataObjectProvider provider)
        {
            return provider != null && !string.IsNullOrEmpty(provider.CurTool) && !string.IsNullOrEmpty(provider.CurSrcId);
        }
    }
}
