using System.Windows;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// A shape drawn by one drag: pressed, dragged, released.
    /// </summary>
    public interface IShape
    {
        void Create(Point e);
        void Update(Point e);
        void Finish();
    }
}
