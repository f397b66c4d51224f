/*
 * Event data for the SpiSlaveListener adapter: it carries the received response event, plus a
 * Handled flag that the handler can change and that is returned to Java.
 */
using System;

using Java.Interop;

namespace Com.Calvolor.J2xx.Protocol {
	public class SpiSlaveEventArgs : EventArgs {
		private bool handled;
		private Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent p0;

		public SpiSlaveEventArgs (bool handled, Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent p0)
		{
			this.handled = handled;
			this.p0 = p0;
		}

		public bool Handled {
			get { return handled; }
			set { this.handled = value; }
		}

		public Com.Calvolor.J2xx.Protocol.SpiSlaveResponseEvent P0 {
			get { return p0; }
		}
	}
}
