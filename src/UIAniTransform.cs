/*
 * Show/hide animation of a lobby window: moves its transform from `from` to `to` (Play(true)) or
 * back (Play(false)), like NGUI's TweenTransform. UIPad swaps the web anchors for tablet ones.
 */
using UnityEngine;

public class UIAniTransform : TweenTransform
{
}
