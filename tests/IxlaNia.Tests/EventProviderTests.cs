using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using IxlaNia;
using Xunit;

namespace IxlaNia.Tests
{
    /// <summary>
    /// The provider advises the control for each event that gets a handler, and unadvises when
    /// handlers go.
    /// </summary>
    public class EventProviderTests
    {
        /// <summary>
        /// Plays the control's side: one connection point that keeps the advised sinks and calls them.
        /// </summary>
        private class Control : IConnectionPointContainer, IConnectionPoint
        {
            /// <summary>
            /// Keyed by cookie, so Unadvise removes exactly the sink it names.
            /// </summary>
            public readonly Dictionary<int, _DFoxitPDFSDKEvents> Sinks = new Dictionary<int, _DFoxitPDFSDKEvents>();
            private int next = 1;

            public void Raise(Action<_DFoxitPDFSDKEvents> call)
            {
                // Loops over a copy, so a sink unadvised during the call does not break the loop
                // over the dictionary.
                foreach (_DFoxitPDFSDKEvents sink in new List<_DFoxitPDFSDKEvents>(Sinks.Values)) call(sink);
            }

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                // The provider must ask for the events interface by its GUID.
                Assert.Equal(typeof(_DFoxitPDFSDKEvents).GUID, riid);
                ppCP = this;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                // Cookies start at 1 and never repeat.
                pdwCookie = next++;
                Sinks.Add(pdwCookie, (_DFoxitPDFSDKEvents)pUnkSink);
            }

            /// <summary>
            /// Fails the test when the cookie is unknown or already unadvised.
            /// </summary>
            public void Unadvise(int dwCookie) => Assert.True(Sinks.Remove(dwCookie));
            /// <summary>
            /// These throw, so a test fails if the provider reaches them.
            /// </summary>
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();
            public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();
            public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
        }

        [Fact]
        public void ControlEventsReachTheirHandlersOnly()
        {
            Control control = new Control();
            _DFoxitPDFSDKEvents_Event events = new _DFoxitPDFSDKEvents_EventProvider(control);
            List<string> seen = new List<string>();
            events.OnMouseDown += (button, x, y) => seen.Add($"down {button} {x} {y}");
            events.OnOpenDocument += path => seen.Add("open " + path);

            control.Raise(sink => sink.OnMouseDown(1, 10, 20));
            control.Raise(sink => sink.OnOpenDocument("a.pdf"));
            control.Raise(sink => sink.OnPageChange());

            // Two events with handlers give two sinks; page change has no handler, so nothing
            // hears it.
            Assert.Equal(2, control.Sinks.Count);
            Assert.Equal(new[] { "down 1 10 20", "open a.pdf" }, seen);
        }

        [Fact]
        public void RefArgumentsGoBackToTheControl()
        {
            Control control = new Control();
            _DFoxitPDFSDKEvents_Event events = new _DFoxitPDFSDKEvents_EventProvider(control);
            events.OnOpenPassword += (ref string password, ref bool cancel) => { password = "secret"; cancel = false; };
            events.OnAnnotLButtonDown += (PDFAnnot annot, float x, float y, ref bool bDefault) => bDefault = x > 5;

            string pwd = "";
            bool cancelled = true;
            bool handledByControl = true;
            // Values a handler writes to ref arguments must reach the caller's variables.
            control.Raise(sink => sink.OnOpenPassword(ref pwd, ref cancelled));
            control.Raise(sink => sink.OnAnnotLButtonDown(null, 1f, 2f, ref handledByControl));

            Assert.Equal("secret", pwd);
            Assert.False(cancelled);
            // x is 1, not above 5, so the handler clears the flag.
            Assert.False(handledByControl);
        }

        [Fact]
        public void RemovingAHandlerUnadvisesItsSinkAndDisposeUnadvisesTheRest()
        {
            Control control = new Control();
            _DFoxitPDFSDKEvents_EventProvider provider = new _DFoxitPDFSDKEvents_EventProvider(control);
            int zooms = 0, pages = 0;
            _DFoxitPDFSDKEvents_OnZoomChangeEventHandler onZoom = () => zooms++;
            provider.OnZoomChange += onZoom;
            provider.OnPageChange += () => pages++;

            provider.OnZoomChange -= onZoom;
            // Removing a handler that is no longer added changes nothing; a second unadvise would
            // fail the fake.
            provider.OnZoomChange -= onZoom;
            control.Raise(sink => sink.OnZoomChange());
            control.Raise(sink => sink.OnPageChange());

            Assert.Equal(0, zooms);
            Assert.Equal(1, pages);
            provider.Dispose();
            // Dispose unadvises the page sink still in place.
            Assert.Empty(control.Sinks);
        }
    }
}
