/*
 * Callback that takes four strings and returns a Tuple of bool, string and string.
 */
using SELMELIO.Models;
using System;
namespace SELMELIO.ZalreMex.View.GGB
{
    public delegate Tuple<bool, string, string> SaveGGBRes(string base64String, string title, string resId, string savePath);
}
