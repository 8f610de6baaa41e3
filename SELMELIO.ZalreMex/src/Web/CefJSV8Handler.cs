/*
 * Bridges JavaScript calls from the CEF V8 engine to public methods on a wrapped .NET object. Each
 * call's name is matched by reflection, the V8 arguments are turned into .NET values, and the
 * method's result goes back to script as a string.
 */
using System.Reflection;
using Xilium.CefGlue;

namespace SELMELIO.ZalreMex.Web {
    public class CefJSV8Handler : CefV8Handler {
        private object mJsEventsObject;

        public CefJSV8Handler(object obj) {
            mJsEventsObject = obj;
        }

        /// <summary>
        /// Always reports success with no exception. When no public method matches the name, or the
        /// call produces null, script receives an empty string.
        /// </summary>
        protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception) {
            var strTemp = string.Empty;
            object objResult = null;
            var method = mJsEventsObject.GetType().GetMethod(name);
            if(method != null) {
                if(arguments.Length > 0) {
                    object[] param = new object[arguments.Length];
                    CefV8Value argument = null;
                    for(int i = 0, len = arguments.Length; i < len; i++) {
                        argument = arguments[i];
                        // IsInt is tested before IsDouble, so a whole JS number such as 3 arrives
                        // as int while 3.5 arrives as double. Objects and functions match no
                        // branch and stay null.
                        if(argument.IsString) {
                            param[i] = argument.GetStringValue();
                        } else if(argument.IsInt) {
                            param[i] = argument.GetIntValue();
                        } else if(argument.IsDouble) {
                            param[i] = argument.GetDoubleValue();
                        } else if(argument.IsArray) {
                            // Only one level is converted. Elements that are not string, int or
                            // double, nested arrays included, stay null in the object array.
                            int arrlen = argument.GetArrayLength();
                            object[] arr = new object[arrlen];
                            for(int jj = 0; jj < arrlen; jj++) {
                                CefV8Value v = argument.GetValue(jj);
                                if(v.IsString) {
                                    arr[jj] = v.GetStringValue();
                                } else if(v.IsInt) {
                                    arr[jj] = v.GetIntValue();
                                } else if(v.IsDouble) {
                                    arr[jj] = v.GetDoubleValue();
                                }
                            }
                            param[i] = arr;
                        } else if(argument.IsBool) {
                            param[i] = argument.GetBoolValue();
                        } else if(argument.IsNull || argument.IsUndefined) {
                            param[i] = null;
                        }
                    }

                    // If the method throws or the arguments don't fit its parameters, objResult
                    // stays null and script gets an empty string.
                    try {
                        objResult = method.Invoke(mJsEventsObject, param);
                    } catch(System.Exception) {
                    }
                } else {
                    objResult = method.Invoke(mJsEventsObject, null);
                }
            }

            if(objResult != null) {
                strTemp = objResult.ToString();
            }
            returnValue = CefV8Value.CreateString(strTemp);
            exception = null;
            return true;
        }
    }
}
