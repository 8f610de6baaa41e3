/*
 * Pop-up control kinds, each pinned to an explicit number.
 */
namespace SELMELIO.Models
{
    /// <summary>
    /// Popcontrol的类型
    /// </summary>
    public enum PopInfoType
    {
        NewBookInfo = 12001,
        SetNewBookInfo = 12100,
    }
}
