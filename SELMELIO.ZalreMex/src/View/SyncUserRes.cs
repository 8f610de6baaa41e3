/*
 * Callback that receives one five-item tuple: a bool, two UserResourceModel lists, FDF info, and a
 * bookmark model.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;
namespace SELMELIO.ZalreMex.View
{
    public delegate void SyncUserRes(Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> syncResult);
}
