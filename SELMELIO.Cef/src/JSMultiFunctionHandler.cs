using System;
using System.Linq;
using Xilium.CefGlue;

namespace SELMELIO.Cef
{
    /// <summary>
    /// The V8 handler behind a function with bound parameters: the first value is the delegate,
    /// the rest are bound to the parameters they fit. The page's browser and frame are bound too,
    /// to the parameters typed <see cref="CefBrowser"/> and <see cref="CefFrame"/>, so the function
    /// stays tied to the page that created it; the page's arguments fill the other parameters.
    /// </summary>
    internal class JSMultiFunctionHandler : CefV8Handler
    {
        private readonly Delegate function;
        private readonly object[] boundValues;

        public JSMultiFunctionHandler(string name, object[] values, CefBrowser browser, CefFrame frame)
        {
            this.function = (Delegate)values[0];
            this.boundValues = new object[] { browser, frame }.Concat(values.Skip(1)).ToArray();
        }

        protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {
            return JSFunctionHandler.Invoke(function, boundValues, arguments, out returnValue, out exception);
        }
    }
}
