// Stand-in for Easy Touch Controls' ComponentExtensions: the rectTransform() shortcut on a Transform.
using UnityEngine;

public static class ComponentExtensions
{
	public static RectTransform rectTransform(this Transform t) { return t as RectTransform; }
}
