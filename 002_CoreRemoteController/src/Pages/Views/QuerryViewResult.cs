/*
 * Defines the answers a question view can report to its caller.
 */
using System.Runtime.CompilerServices;

namespace CoreRemoteController.SRC.Pages.Views;

/// <summary>
/// Unknown is first, so an unset result defaults to it.
/// </summary>
public enum QuerryViewResult { Unknown, OK, No, Cancel }
