/*
 * Picks a UISprite's sprite by joining Prefix and a given suffix, and hides the object when the
 * suffix is null.
 */
using UnityEngine;

public class AceSpriteChanger : MonoBehaviour {

	public string 	Prefix;
	private UISprite m_sprite;

	private string oldSpriteName = "";

	void Awake() {
		m_sprite = transform.GetComponent< UISprite >();
	}

	public void SetSprite(string variable)
	{
		if (variable == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else
		{
			this.gameObject.SetActive(true);
			if (m_sprite == null)
			{
				m_sprite = transform.GetComponent< UISprite >();
				oldSpriteName = "";
			}

			string spriteName = Prefix + variable;

			// oldSpriteName skips reassigning an unchanged name, and is reset whenever the sprite
			// is looked up again.
			if (m_sprite != null && !oldSpriteName.Equals(spriteName))
			{
				m_sprite.spriteName = spriteName;
				oldSpriteName = spriteName;
			}
		}
	}

	public void SetDefaultSprite(string variable, string defaultVariable)
	{
		if (variable == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else
		{
			this.gameObject.SetActive(true);

			SetSprite(variable);

			// If the prefixed name has no atlas entry, the default suffix is applied instead.
			UISpriteData data = m_sprite.GetAtlasSprite();
			if (data == null)
			{
				SetSprite(defaultVariable);
			}
		}
	}
}
