using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;


namespace SELMELIO.Data
{
    public class ServerInfoDataAccess
    {
        public void DelServerInfo()
        {           
            // Every row matches the always-true predicate, so this clears the whole server info
            // table.
            this.Delete<ServerInfoModel>(x => { return true; });
        }

        public void InsertServerInfo(ServerInfoModel serverInfo)
        {
            // Rows are matched on TenantId, so each tenant keeps at most one server info row through
            // this call.
            this.Update(serverInfo, x => { return x.TenantId == serverInfo.TenantId; });
        }

        public ServerInfoModel GetFirstServer()
        {
            // The comparer returns 0, so no order is imposed and the first match is whichever row
            // comes back first.
            return this.GetModel<ServerInfoModel>((x1, o) => { return 0; }, x => { return true; });
        }
    }
}
