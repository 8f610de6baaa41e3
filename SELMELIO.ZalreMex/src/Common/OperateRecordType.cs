/*
 * Defines two constant string codes, each naming one kind of operation.
 */
namespace SELMELIO.ZalreMex.Common
{
    public class OperateRecordType
    {
        // 我的课本
        public const string OpenMyTextbook = "1220";

        // 我的资源
        public const string OpenMyResource = "1320";
    }
}
