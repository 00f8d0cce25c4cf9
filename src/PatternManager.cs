/*
 * Keeps a 5 by 5 grid of pattern tiles around the player so the background pattern seems endless.
 * The tiles are created once under activePatternsHolder, and ResetPatternsPosition lays them out
 * from cell (-2, -2) at 64-unit spacing. Each frame the whole grid shifts by one tile when the
 * player passes set distances from tiles [1,1] or [2,2]. AdjustPatterns sets the material's
 * texture, color and tiling, building the grid first if it does not exist yet.
 */
using UnityEngine;

public class PatternManager : MonoBehaviour {
    #region Constants
    private const int MaxPatternRow = 5;

    private const int MaxPatternColumn = 5;

    private const float PatternHigh = 64;

    private const float PatternWidth = 64;
    #endregion

    #region Variables
    [SerializeField]
    private Material patternMaterial;
    [SerializeField]
    private GameObject patternPrefab;
    [SerializeField]
    private Transform player;
    [SerializeField]
    private GameObject activePatternsHolder;

    private GameObject[,] patterns;
    private int patternRow;
    private int patternColumn;
    #endregion

    #region Setup
    /// <summary>
    /// Builds the grid only once; later calls just reset the layout counters to -2 so the next
    /// layout starts at the lower-left corner.
    /// </summary>
    private void reset() {
        if (patterns == null) {
            createPatterns();
        }

        patternColumn = -2;
        patternRow = -2;
    }

    private void createPatterns() {
        patterns = new GameObject[MaxPatternRow, MaxPatternColumn];

        for (int i = 0; i < MaxPatternRow; i++) {
            for (int j = 0; j < MaxPatternColumn; j++) {
                patterns[i, j] = Instantiate(patternPrefab);
                patterns[i, j].transform.parent = activePatternsHolder.transform;
            }
        }
    }

    private void spawnPatterns() {
        createStartPattern();
    }
    #endregion

    #region Update
    private void Update() {
        // Shifts the grid up once the player is more than 130 above tile [1,1]: at the start that
        // tile sits at y -64, so the shift happens when the player passes y 66. Horizontal shifts
        // compare against the centre tile with a 50-unit margin, at most one direction per frame.
        if (player.transform.position.y > patterns[1, 1].transform.position.y + 130) {
            movePatternsUp();
        }
        if (player.transform.position.x > patterns[2, 2].transform.position.x + 50) {
            movePatternsRight();
        } else if (player.transform.position.x < patterns[2, 2].transform.position.x - 50) {
            movePatternsLeft();
        }
    }
    #endregion

    private void createStartPattern() {
        for (int i = 0; i < MaxPatternRow; i++) {
            for (int j = 0; j < MaxPatternColumn; j++) {
                // After a reset, tile [i,j] lands at ((j-2)*64, (i-2)*64), so the grid spans -128
                // to 128 on each axis with tile [2,2] at the origin.
                Vector3 newPosition = new Vector3(patternColumn * PatternWidth, patternRow * PatternHigh, GlobalSettings.ZPositions.Pattern);
                patterns[i, j].transform.position = newPosition;
                patternColumn++;
            }

            // The column restarts at -2 for each row, while the row counter only increases until
            // the next reset.
            patternColumn = -2;
            patternRow++;
        }
    }

    /// <summary>
    /// Every tile moves by the same step, so the layout of the grid relative to itself never
    /// changes.
    /// </summary>
    private void movePatternsUp() {
        for (int i = 0; i < MaxPatternRow; i++) {
            for (int j = 0; j < MaxPatternColumn; j++) {
                patterns[i, j].transform.position += new Vector3(0, PatternHigh, 0);
            }
        }
    }

    private void movePatternsRight() {
        for (int i = 0; i < MaxPatternRow; i++) {
            for (int j = 0; j < MaxPatternColumn; j++) {
                patterns[i, j].transform.position += new Vector3(PatternWidth, 0, 0);
            }
        }
    }

    private void movePatternsLeft() {
        for (int i = 0; i < MaxPatternRow; i++) {
            for (int j = 0; j < MaxPatternColumn; j++) {
                patterns[i, j].transform.position += new Vector3(-PatternWidth, 0, 0);
            }
        }
    }

    public void ResetPatternsPosition() {
        reset();
        createStartPattern();
    }

    public void AdjustPatterns(MaterialProperties patternProperties) {
        // A first call lays the grid out at its start positions before applying the style.
        if (patterns == null) {
            ResetPatternsPosition();
        }

        patternMaterial.mainTexture = patternProperties.obstacleTexture;
        patternMaterial.color = patternProperties.color;
        patternMaterial.mainTextureScale = patternProperties.tiling;
    }
}
