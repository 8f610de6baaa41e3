// Stand-in for Xilium.CefGlue (not served by any registry here): value lists, process messages,
// browsers and frames as plain .NET objects. A frame keeps its address; no page is rendered and
// no script is executed.
using System;
using System.Collections.Generic;

namespace Xilium.CefGlue
{
    public enum CefValueType
    {
        Invalid,
        Null,
        Bool,
        Int,
        Double,
        String,
        Binary,
        Dictionary,
        List,
    }

    public sealed class CefListValue
    {
        private readonly List<object> _values = new List<object>();

        public static CefListValue Create()
        {
            return new CefListValue();
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public CefValueType GetValueType(int index)
        {
            if (index < 0 || index >= _values.Count) return CefValueType.Invalid;
            var value = _values[index];
            if (value == null) return CefValueType.Null;
            if (value is bool) return CefValueType.Bool;
            if (value is int) return CefValueType.Int;
            if (value is double) return CefValueType.Double;
            if (value is string) return CefValueType.String;
            return CefValueType.Invalid;
        }

        public string GetString(int index)
        {
            return _values[index] as string;
        }

        public bool SetString(int index, string value)
        {
            return Set(index, value);
        }

        public bool SetInt(int index, int value)
        {
            return Set(index, value);
        }

        private bool Set(int index, object value)
        {
            while (_values.Count <= index) _values.Add(null);
            _values[index] = value;
            return true;
        }
    }

    public sealed class CefDictionaryValue
    {
        public static CefDictionaryValue Create()
        {
            return new CefDictionaryValue();
        }
    }

    public sealed class CefProcessMessage
    {
        private CefProcessMessage(string name)
        {
            Name = name;
            Arguments = new CefListValue();
        }

        public static CefProcessMessage Create(string name)
        {
            return new CefProcessMessage(name);
        }

        public string Name { get; }
        public CefListValue Arguments { get; }
    }

    public sealed class CefFrame
    {
        public CefFrame(CefBrowser browser, bool isMain)
        {
            Browser = browser;
            IsMain = isMain;
        }

        public CefBrowser Browser { get; }
        public bool IsMain { get; }
        public string Url { get; set; }

        public string GetUrl()
        {
            return Url;
        }

        public void ExecuteJavaScript(string code, string url, int line)
        {
        }

        public void ExecuteJavaScriptAsync(string code)
        {
        }

        public void Dispose()
        {
        }
    }

    public sealed class CefBrowser
    {
        public CefBrowser()
        {
            MainFrame = new CefFrame(this, true);
        }

        public CefFrame MainFrame { get; }

        /// <summary>The addresses loaded, the current one last.</summary>
        public List<string> History { get; } = new List<string>();

        public bool CanGoBack => History.Count > 1;

        public CefFrame GetMainFrame()
        {
            return MainFrame;
        }

        public CefFrame GetFocusedFrame()
        {
            return MainFrame;
        }

        private CefBrowserHost mHost;

        public CefBrowserHost GetHost()
        {
            return mHost ?? (mHost = new CefBrowserHost());
        }

        /// <summary>Loads the page again past the cache; the stand-in has no page to load.</summary>
        public void ReloadIgnoreCache()
        {
        }

        /// <summary>Loads the page again; the stand-in has no page to load.</summary>
        public void Reload()
        {
        }

        /// <summary>Returns the main frame to the address loaded before the current one.</summary>
        public void GoBack()
        {
            if (!CanGoBack)
                return;
            History.RemoveAt(History.Count - 1);
            MainFrame.Url = History[History.Count - 1];
        }
    }

    /// <summary>Why a load failed (the network error numbers CEF uses).</summary>
    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        Aborted = -3
    }
}
