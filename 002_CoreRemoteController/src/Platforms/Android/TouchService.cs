/*
 * Android ITouchService whose IsTouching stays false; nothing here raises TouchStateChanged.
 */
using System;
using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController.Platforms.Android
{
	public class TouchService : ITouchService
	{
		public bool IsTouching { get; }
		public event EventHandler<bool> TouchStateChanged;
	}
}
