/*
 * Generates a JavaScript snippet that mirrors a .NET object's public methods as functions on a
 * script object. Each function forwards its call as JSON to window.InvokedCSharpAction. After 500
 * ms the snippet calls the object's Ready function, but only if window.InvokedCSharpAction is
 * defined.
 */
using System;
using System.Reflection;
using SELMELIO.Logs;

namespace SELMELIO.ZalreMex.Web {
    public class CefJSHelper {
        public static string CreateJsCodeByObject(object obj, string jsName) {
            string codeMain = @"(function() {
		    var " + jsName + @" = {};
            setTimeout(function() {
                if(window.InvokedCSharpAction === undefined) {
                    return;
                }
                " + jsName + @".Ready();
            }, 500);
    ";

            try {
                var methods = obj.GetType().GetMethods();
                string paras = "";
                string sentence = "";
                string methodStr = "";
                // GetMethods also returns inherited public methods such as ToString, and overloads
                // share a name, so a later overload's function replaces an earlier one. Example:
                // Open(string, int) yields function(params0,params1) sending {"method":"Open",
                // args:[params0,params1]}.
                for(int i = 0, len = methods.Length; i < len; i++) {
                    paras = "";
                    sentence = methods[i].Name;

                    var pas = methods[i].GetParameters();
                    for(int j = 0, plen = pas.Length; j < plen; j++) {
                        paras += "params" + j; //params0,params1
                        if(j < plen - 1) {
                            paras += ",";
                        }
                    }

                    methodStr = jsName + "." + sentence + " = function(" + paras + ") {window.InvokedCSharpAction(JSON.stringify({\"method\":\"" + sentence + "\", args:[" + paras + "]}));};";
                    codeMain += methodStr;
                }
            } catch(Exception ex) {
                LogHelper.Instance.Error(ex);
            }

            codeMain += ("})();");
            return codeMain;
        }
    }
}
