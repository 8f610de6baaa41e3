namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// 加密文件格式常量: Magic(1) + 加密类型(1) + 密钥(1) + 保留(2)，其后为内容
    /// </summary>
    static class EncryptContant
    {
        public const byte Magic = 0xE5;

        public const int HeaderLength = 5;
    }
}
