// Stand-in for Xilium.CefGlue (not served by any registry here): V8 contexts and values as plain
// .NET objects, so a render-process handler can put functions on a page's window object and a
// caller can run them through their handlers. There is no JavaScript engine behind them.
using System;
using System.Collections.Generic;

namespace Xilium.CefGlue
{
    [Flags]
    public enum CefV8PropertyAttribute
    {
        None = 0,
        ReadOnly = 1,
        DontEnum = 2,
        DontDelete = 4,
    }

    public abstract class CefV8Handler
    {
        protected abstract bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception);

        internal bool Invoke(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
        {
            return Execute(name, obj, arguments, out returnValue, out exception);
        }
    }

    public sealed class CefV8Value
    {
        private readonly object _value;
        private readonly string _functionName;
        private readonly CefV8Handler _handler;
        private readonly Dictionary<string, CefV8Value> _properties;

        private CefV8Value(object value, string functionName = null, CefV8Handler handler = null, bool isObject = false)
        {
            _value = value;
            _functionName = functionName;
            _handler = handler;
            if (isObject) _properties = new Dictionary<string, CefV8Value>();
        }

        public static CefV8Value CreateUndefined() { return new CefV8Value(null); }
        public static CefV8Value CreateNull() { return new CefV8Value(DBNull.Value); }
        public static CefV8Value CreateBool(bool value) { return new CefV8Value(value); }
        public static CefV8Value CreateInt(int value) { return new CefV8Value(value); }
        public static CefV8Value CreateDouble(double value) { return new CefV8Value(value); }
        public static CefV8Value CreateString(string value) { return new CefV8Value(value); }
        public static CefV8Value CreateObject() { return new CefV8Value(null, isObject: true); }

        public static CefV8Value CreateFunction(string name, CefV8Handler handler)
        {
            return new CefV8Value(null, name, handler, true);
        }

        public bool IsUndefined { get { return _value == null && _properties == null; } }
        public bool IsArray { get { return _value is CefV8Value[]; } }
        public bool IsNull { get { return _value is DBNull; } }
        public bool IsBool { get { return _value is bool; } }
        public bool IsInt { get { return _value is int; } }
        public bool IsDouble { get { return _value is double || _value is int; } }
        public bool IsString { get { return _value is string; } }

        public bool GetBoolValue() { return (bool)_value; }
        public int GetIntValue() { return Convert.ToInt32(_value); }
        public double GetDoubleValue() { return Convert.ToDouble(_value); }
        public string GetStringValue() { return _value as string; }
        public int GetArrayLength() { return ((CefV8Value[])_value).Length; }
        public CefV8Value GetValue(int index) { return ((CefV8Value[])_value)[index]; }
        public bool SetValue(int index, CefV8Value value) { ((CefV8Value[])_value)[index] = value; return true; }

        /// <summary>
        /// attribute is ignored here, so ReadOnly and DontDelete stop nothing, unlike V8.
        /// </summary>
        public bool SetValue(string key, CefV8Value value, CefV8PropertyAttribute attribute)
        {
            if (_properties == null) return false;
            _properties[key] = value;
            return true;
        }

        public CefV8Value GetValue(string key)
        {
            CefV8Value value;
            return _properties != null && _properties.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Calls a function value's handler; an exception the handler reports comes back as a
        /// CefRuntimeException.
        /// </summary>
        public CefV8Value ExecuteFunction(CefV8Value obj, CefV8Value[] arguments)
        {
            CefV8Value result;
            string exception;
            if (_handler == null || !_handler.Invoke(_functionName, obj, arguments, out result, out exception))
            {
                return null;
            }
            if (exception != null)
            {
                throw new CefRuntimeException(exception);
            }
            return result;
        }
    }

    public sealed class CefV8Context
    {
        private readonly CefV8Value _global = CefV8Value.CreateObject();

        public CefV8Context(CefBrowser browser, CefFrame frame)
        {
            Browser = browser;
            Frame = frame;
        }

        public CefBrowser Browser { get; }
        public CefFrame Frame { get; }
        public bool IsEntered { get; private set; }

        public CefV8Value GetGlobal()
        {
            return _global;
        }

        public bool Enter()
        {
            IsEntered = true;
            return true;
        }

        public bool Exit()
        {
            IsEntered = false;
            return true;
        }
    }
}
