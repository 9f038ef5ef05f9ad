using UnityEngine;

public class QUALANOR_Floor : MonoBehaviour {
    
    public enum FloorColor { BLACK, WHITE, RED, ORANGE, YELLOW, GREEN, BLUE, PURPLE, };

    public Color[] tileColors;
   
    public GridInstantiater grid;
    
    /// <summary>
    /// Lays out a checkerboard. With an even row count the flag flips once more per column so
    /// neighbouring columns start on opposite colours; an odd count already leaves it flipped.
    /// </summary>
    public void Setup (int rows) { 
        grid.InstantiateElements(rows * grid.tableWidth);
        
        bool flip = true;
        QUALANOR_FloorTile tile;
        for (int i = 0; i < grid.tableWidth; ++i) {
            for (int j = 0; j < rows; ++j) {
                tile = grid.GridInstances[i + j * grid.tableWidth].GetComponent<QUALANOR_FloorTile>();
                tile.Floor = this;
                if (flip) {
                    tile.SetColor(FloorColor.BLACK);
                }
                else {
                    tile.SetColor(FloorColor.WHITE);
                }
                flip = !flip;

            }
            if (rows % 2 == 0)
                flip = !flip;
        }
    }

	/// <summary>
	/// Only the press-down event dashes to the floor point under the touch.
	/// </summary>
	void OnPress (bool on) {
		if (!on) return;
		QUALANOR_GameplayManager.instance.DashPressed(UICamera.lastHit.point, false);
	}
}
