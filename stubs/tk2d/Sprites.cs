// Stand-in for 2D Toolkit's sprites, text and sprite assets. Nothing is drawn: a sprite keeps its
// collection and sprite name, a text mesh its text, and the host's "show" prints them.
using UnityEngine;

/// <summary>A sprite collection: a blank placeholder; any sprite name is taken.</summary>
public class tk2dSpriteCollectionData : Object { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour {
    public tk2dSpriteCollectionData Collection;
    public string spriteName = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public void SetSprite(string name) {
        spriteName = name;
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name) {
        Collection = collection;
        spriteName = name;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite {
    public Vector2 clipBottomLeft = Vector2.zero;
    public Vector2 clipTopRight = Vector2.one;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour {
    [SerializeField] string textValue = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public string text {
        get { return textValue; }
        set { textValue = value ?? ""; }
    }

    /// <summary>Builds the mesh of the text; here the text is all there is.</summary>
    public void Commit() { }
}
