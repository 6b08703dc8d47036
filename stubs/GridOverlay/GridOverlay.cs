// Stand-in for GridOverlay, a renderer that draws the arena's grid with GL: it keeps the grid's size
// and start and draws nothing.
using UnityEngine;

public class GridOverlay : MonoBehaviour
{
    public int gridSizeX;
    public int gridSizeY;
    public float startX;
    public float startY;
}
