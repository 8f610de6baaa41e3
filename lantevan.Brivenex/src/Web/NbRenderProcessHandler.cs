using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SELMELIO.Cef;

namespace lantevan.Brivenex.Web
{
    /// <summary>
    /// Puts each member of <see cref="NbJSEvents"/> on the courseware pages' window (the render
    /// process finds this handler through its export), so the page's calls reach the host.
    /// </summary>
    [Export(typeof(RenderProcessHandler))]
    public class NbRenderProcessHandler : RenderProcessHandler
    {
        protected override Dictionary<string, object> GetJsFunctions()
        {
            var events = new NbJSEvents();
            return typeof(NbJSEvents).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .ToDictionary(m => m.Name, m => (object)Delegate.CreateDelegate(Expression.GetDelegateType(
                    m.GetParameters().Select(p => p.ParameterType).Concat(new[] { m.ReturnType }).ToArray()), events, m));
        }
    }
}
