/*
 * Callback signature for highlighting events, taking the flags state and zWrite.
 */
using UnityEngine;

public delegate void HighlightingEventHandler(bool state, bool zWrite);
