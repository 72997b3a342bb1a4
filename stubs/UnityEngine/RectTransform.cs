// Stand-in for the Unity engine's RectTransform (UnityEngine): a UI transform with anchors, pivot and size; rect is computed from the parent.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		// Changing anchors or pivot keeps anchoredPosition, as in Unity.
		public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; } }
		public Vector2 pivot { get { return m_Pivot; } set { Vector2 ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; } }

		Rect ParentRect
		{
			get
			{
				RectTransform p = m_Parent as RectTransform;
				return (object)p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
			}
		}

		// Where anchoredPosition is measured from, in the parent's space.
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				return new Vector2(
					pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
					pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
			}
		}

		/// <summary>
		/// This stub makes anchoredPosition internal, whereas Unity's
		/// RectTransform.anchoredPosition is public.
		/// </summary>
		internal Vector2 anchoredPosition
		{
			get
			{
				Vector2 r = AnchorReference;
				return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y);
			}
			set
			{
				Vector2 r = AnchorReference;
				m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
				float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get { Vector2 ap = anchoredPosition; return new Vector2(ap.x - m_SizeDelta.x * m_Pivot.x, ap.y - m_SizeDelta.y * m_Pivot.y); }
			set
			{
				Vector2 om = offsetMin;
				Vector2 d = new Vector2(value.x - om.x, value.y - om.y);
				Vector2 ap = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
				anchoredPosition = new Vector2(ap.x + d.x * (1f - m_Pivot.x), ap.y + d.y * (1f - m_Pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { Vector2 ap = anchoredPosition; return new Vector2(ap.x + m_SizeDelta.x * (1f - m_Pivot.x), ap.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
			set
			{
				Vector2 om = offsetMax;
				Vector2 d = new Vector2(value.x - om.x, value.y - om.y);
				Vector2 ap = anchoredPosition;
				m_SizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
				anchoredPosition = new Vector2(ap.x + d.x * m_Pivot.x, ap.y + d.y * m_Pivot.y);
			}
		}

		internal override void CopyPoseFrom(Transform other)
		{
			base.CopyPoseFrom(other);
			RectTransform o = other as RectTransform;
			if ((object)o == null)
				return;
			m_AnchorMin = o.m_AnchorMin;
			m_AnchorMax = o.m_AnchorMax;
			m_Pivot = o.m_Pivot;
			m_SizeDelta = o.m_SizeDelta;
		}
	}
}
