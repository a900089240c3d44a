// Stand-in for 2D Toolkit's sprites: sprite collections (any sprite name is blank art), tk2dSprite, tk2dClippedSprite, tk2dSpriteAnimator.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// The sprite names in id order; a name not listed yet gets the next id when first asked for.
	public List<string> spriteNames = new List<string>();
	static tk2dSpriteCollectionData _default;

	static tk2dSpriteCollectionData()
	{
		Engine.OnReset += () => _default = null;
	}

	// The collection of sprites that no prefab gave one.
	internal static tk2dSpriteCollectionData Default
	{
		get { return _default ?? (_default = new tk2dSpriteCollectionData()); }
	}

	internal int IdOf(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName))
			return -1;
		int id = spriteNames.IndexOf(spriteName);
		if (id < 0)
		{
			id = spriteNames.Count;
			spriteNames.Add(spriteName);
		}
		return id;
	}

	internal string NameOf(int id)
	{
		return id >= 0 && id < spriteNames.Count ? spriteNames[id] : null;
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	// Blank art has a nominal size of 1x1 units, centred on the sprite in its local space.
	static readonly Vector3 NominalSize = new Vector3(1, 1, 0);

	public tk2dSpriteCollectionData collection;
	// The sprite shown, by name (a prefab file sets it so).
	public string spriteName;
	[SerializeField]
	Color _color = Color.white;

	public tk2dSpriteCollectionData Collection { get { return collection ? collection : tk2dSpriteCollectionData.Default; } }

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int spriteId
	{
		get { return Collection.IdOf(spriteName); }
		set { SetSprite(value); }
	}

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

	public int GetSpriteIdByName(string name)
	{
		return Collection.IdOf(name);
	}

	public void SetSprite(int newSpriteId)
	{
		string name = Collection.NameOf(newSpriteId);
		if (name != null)
			spriteName = name;
	}

	public bool SetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return false;
		Collection.IdOf(name);
		spriteName = name;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string name)
	{
		if (newCollection != null)
			collection = newCollection;
		return SetSprite(name);
	}

	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, NominalSize);
	}

	public Bounds GetUntrimmedBounds()
	{
		return GetBounds();
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.collection = spriteCollection;
		sprite.SetSprite(spriteId);
		return sprite;
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField]
	Rect _clipRect = new Rect(0, 0, 1, 1);

	// The part of the sprite shown, in 0..1 of its width and height.
	public Rect ClipRect
	{
		get { return _clipRect; }
		set { _clipRect = value; }
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	// Seconds one play of the clip lasts on the simulated clock.
	public float duration = 1;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip defaultClip = new tk2dSpriteAnimationClip();
	int _plays;

	// Called when a play of a clip runs to its end.
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	// Plays the default clip from its start; a new Play restarts it.
	public void Play()
	{
		int play = ++_plays;
		tk2dSpriteAnimationClip clip = defaultClip;
		Timers.Add(this, clip.duration, () =>
		{
			if (play == _plays && isActiveAndEnabled && AnimationCompleted != null)
				AnimationCompleted(this, clip);
		});
	}
}
