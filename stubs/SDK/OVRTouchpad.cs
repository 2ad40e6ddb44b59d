// Stand-in for the Oculus SDK's OVRTouchpad (stand-in written for this project, not Oculus's code).
// The real one turns touchpad input into events in Update; here the host queues a touch with
// SimulateTouch and the next Update raises it.
using System;
using System.Collections.Generic;

public static class OVRTouchpad {
	public enum TouchEvent {
		SingleTap,
		Left,
		Right,
		Up,
		Down
	}

	public class TouchArgs : EventArgs {
		public TouchEvent TouchType;
	}

	static readonly Queue<TouchEvent> pending = new Queue<TouchEvent>();

	public static event EventHandler TouchHandler;

	public static void Create() {
	}

	public static void Update() {
		while (pending.Count > 0) {
			TouchArgs args = new TouchArgs();
			args.TouchType = pending.Dequeue();
			EventHandler handler = TouchHandler;
			if (handler != null) handler(null, args);
		}
	}

	public static void SimulateTouch(TouchEvent touch) {
		pending.Enqueue(touch);
	}

	internal static void ResetStandIn() {
		pending.Clear();
		TouchHandler = null;
	}
}
