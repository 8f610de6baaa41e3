/*
 * Commands a card player exposes: check and step forward or back, zoom, rotate either way, and
 * close.
 */
namespace SELMELIO.Models.Interface
{
    public interface ICardPlayer
    {
        bool HasNext();
        void PlayNext();
        bool HasPrevious();
        void PlayPrevious();

        void ZoomIn();
        void ZoomOut();

        void RotationLeft();
        void RotationRight();

        void CloseWin();
    }
}
