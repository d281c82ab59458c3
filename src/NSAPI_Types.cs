/*
 * Defines ad sizes, screen positions and event data: a failed load's message, and a reward's type
 * and amount.
 */
using System;

public enum NSAPI_AdSize { banner, smart_banner }

public enum NSAPI_AdPosition { top, bottom, top_left, top_right, bottom_left, bottom_right, center }

public class NSAPI_AdFailedToLoadEventArgs : EventArgs {
	public string Message { get; set; }
}

public class NSAPI_RewardEventArgs : EventArgs {
	public string Type { get; set; }
	public double Amount { get; set; }
}
