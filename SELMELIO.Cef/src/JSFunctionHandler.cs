using System;
using System.Linq;
using System.Reflection;
using Xilium.CefGlue;

namespace SELMELIO.Cef
{
    /// <summary>
    /// The V8 handler behind each function a <see cref="RenderProcessHandler"/> puts on a page's
    /// window: the page's arguments are converted to the delegate's parameter types, the delegate
    /// runs, and its result goes back to the page.
    /// </summary>
    internal class JSFunctionHandler : CefV8Handler
    {
        private readonly Delegate function;

        public JSFunctionHandler(object function)
        {
            this.function = (Delegate)function;
        }

        protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {
            return Invoke(function, null, arguments, out returnValue, out exception);
        }

        /// <summary>
        /// Fills each of the delegate's parameters with the first bound value whose type fits it,
        /// else with the page's next argument; missing ones get their default. An exception the delegate throws goes back to the page as its message.
        /// </summary>
        internal static bool Invoke(Delegate function, object[] bound, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {
            var parameters = function.Method.GetParameters();
            var values = new object[parameters.Length];
            var boundLeft = new System.Collections.Generic.List<object>(bound ?? new object[0]);
            int argIndex = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                int match = boundLeft.FindIndex(v => v == null ? !type.IsValueType : type.IsInstanceOfType(v));
                if (match >= 0)
                {
                    values[i] = boundLeft[match];
                    boundLeft.RemoveAt(match);
                }
                else if (arguments != null && argIndex < arguments.Length)
                {
                    values[i] = ToClr(arguments[argIndex++], type);
                }
                else
                {
                    values[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                }
            }

            try
            {
                returnValue = FromClr(function.DynamicInvoke(values));
                exception = null;
            }
            catch (TargetInvocationException ex)
            {
                returnValue = null;
                exception = (ex.InnerException ?? ex).Message;
            }
            return true;
        }

        internal static object ToClr(CefV8Value value, Type type)
        {
            object result;
            if (value == null || value.IsUndefined || value.IsNull) result = null;
            else if (value.IsBool) result = value.GetBoolValue();
            else if (value.IsInt) result = value.GetIntValue();
            else if (value.IsDouble) result = value.GetDoubleValue();
            else if (value.IsString) result = value.GetStringValue();
            else result = value;

            if (result == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(result))
            {
                return result;
            }
            return Convert.ChangeType(result, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static CefV8Value FromClr(object value)
        {
            if (value == null) return CefV8Value.CreateNull();
            if (value is CefV8Value) return (CefV8Value)value;
            if (value is bool) return CefV8Value.CreateBool((bool)value);
            if (value is int || value is short || value is byte) return CefV8Value.CreateInt(Convert.ToInt32(value));
            if (value is double || value is float || value is long || value is decimal) return CefV8Value.CreateDouble(Convert.ToDouble(value));
            return CefV8Value.CreateString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
