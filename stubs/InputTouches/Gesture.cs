// Stand-in for the Input.Touches plug-in: the gesture events the scripts listen to. The host raises
// them from its typed input.
using System;
using UnityEngine;

public static class Gesture
{
    public static Action<Vector2> onShortTapE;
    public static Action<SwipeInfo> onSwipeE;
    public static Action<PinchInfo> onPinchE;
    public static Action<DragInfo> onDraggingStartE;
    public static Action<DragInfo> onDraggingE;
    public static Action<DragInfo> onDraggingEndE;
}

public class SwipeInfo
{
    public Vector2 direction;
}

public class PinchInfo
{
    public float magnitude;
}

public class DragInfo
{
    public Vector2 pos;
}
