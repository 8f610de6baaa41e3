/*
 * Holds the cache settings as shared static state: Init casts the object it is given to
 * CacheSetting and stores it, and callers read it back through the CacheSetting property, which
 * stays null until Init has run.
 */
using SELMELIO.LocalDB;
using SELMELIO.NetBasisLib.Net;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.HttpProxy.Context {
    class ServerContext {
        private static CacheSetting cacheSetting;

        public static CacheSetting CacheSetting {
            get {
                return ServerContext.cacheSetting;
            }
            private set {
                ServerContext.cacheSetting = value;
            }
        }

        public static void Init(object cacheSetting)
        {
            ServerContext.cacheSetting = (SELMELIO.HttpProxy.Bootstrap.CacheSetting)cacheSetting;
        }
    }
}
