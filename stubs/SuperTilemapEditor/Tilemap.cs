// Replacement for Super Tilemap Editor: the Tilemap component type only (the map's field holds one; nothing is called on it).
namespace CreativeSpore.SuperTilemapEditor
{
    public class Tilemap : UnityEngine.MonoBehaviour { }
}
