/*
 * Reports touch state, both as a property and through a change event.
 */
using System;

namespace CoreRemoteController.SRC.Utils
{
    public interface ITouchService
    {
        event EventHandler<bool> TouchStateChanged;

        bool IsTouching { get; }
    }
}
