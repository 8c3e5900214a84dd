using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites looked up by name. The scene's one is Instance; the map sheet prefabs carry one each,
/// whose sprites LevelMapView adds to and removes from Instance.
/// </summary>
public class SpriteManager : MonoBehaviour
{
    public static SpriteManager Instance
    {
        get;
        private set;
    }

    public List<Sprite> sprites = new List<Sprite>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The first sprite with that name, or null.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}
