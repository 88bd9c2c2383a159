/*
 * Floating text that drifts upward from where it started and fades out over duration seconds, then
 * destroys its own object.
 */
using UnityEngine;

public class damage : MonoBehaviour
{
	public Color preSetColor = new Color(0.8f, 0.8f, 0f, 1f);
	public float scroll = 0.08f;
	public float duration = 2f;
	public float alpha;

	float xOffset;
	float yOffset;

	Vector2 m_vecOriginPosition;
	
	void Start()
	{
		alpha = 1f;
		m_vecOriginPosition = new Vector2(transform.position.x, transform.position.y);
	}

	public void SetOffset(float x, float y)
	{
		xOffset = x;
		yOffset = y;
	}
	
	void Update()
	{
		if(alpha > 0)
		{
			Vector3 pos = new Vector3(m_vecOriginPosition.x, m_vecOriginPosition.y, 0);
			// Only the base position moves, by scroll units per second. The offset is added after
			// saving the base, so it is not added again each frame.
			pos.y +=  scroll * Time.deltaTime;
			m_vecOriginPosition = new Vector2(pos.x, pos.y);
			pos.y += yOffset;
			pos.x += xOffset;
			transform.position = pos;
			// Alpha falls linearly to zero in duration seconds: with duration 2, it drops 0.5 per
			// second.
			alpha -= Time.deltaTime / duration;
			Color myNewColor = guiText.material.color;
			myNewColor.a = alpha;
			guiText.material.color = myNewColor;
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}
}
