/*
 * Maps a flat cell index onto a grid split into folis of numCols by numRows cells each. The folis
 * sit side by side when flagHor is true and are stacked otherwise. Each position getter first
 * finds the cell's foli with GetIdFoli, then adds that foli's offset along the layout axis, which
 * is the foli's size plus groupMargin per earlier foli. CellToDrawFirst and CellToDrawLast use a
 * Slide's previous and next foli ids to bound which cells get drawn.
 */
using UnityEngine;

public class GridGroup {
  // variables
  private int numCells;     // número total de cells

  private int numCols;      // columnes
  private int numRows;      // files
  private float cellW;      // amplada cells
  private float cellH;      // alçada cells

  private float cellDistX;  // distància entre cells marge horitzontal
  private float cellDistY;  // distància entre cells marge vertical

  int iHelp;
  float fHelp;
  int idFoliQuePertanyCell;


  private bool flagHor = true; // true -> horitzontal, false -> vertical
  private float cellMargin = Shared.gridMarginInter;
  private float groupMargin = Shared.gridMargin;

  Rect rHelp = new Rect();



  // CONSTRUCTOR
  public GridGroup(bool _flagHor, int _numCells, int _numCols, int _numRows, float _cellW, float _cellH) {
    flagHor = _flagHor;

    SetNumCells(_numCells);
    numCols = _numCols;
    numRows = _numRows;
    cellW = _cellW;
    cellH = _cellH;

    // Spacing step is the cell size plus the inter-cell margin, so a cell's offset inside its foli
    // is this step times its column or row.
    cellDistX = cellW + cellMargin;
    cellDistY = cellH + cellMargin;
  }


//---------------------------------------

  public void SetNumCells(int num) {
    numCells = num;
  }

//---------------------------------------

  public int GetNumFolis() {
    // Rounds up so a partly filled last foli still counts; e.g. 25 cells in a 4x3 grid give
    // ceil(25/12) = 3.
    iHelp = Mathf.CeilToInt((float)numCells/(numCols*numRows));

    return iHelp;
  }

//---------------------------------------

  public int CellToDrawFirst(Slide _slide) {
    return _slide.GetIdFoliPrev()*numRows*numCols;
  }

//---------------------------------------

  public int CellToDrawLast(Slide _slide) {
    // Returns an exclusive end index, one past the next foli's last cell and clamped to numCells;
    // e.g. next foli 1 in a 4x3 grid with 20 cells gives min(24, 20) = 20.
    return Mathf.Min((_slide.GetIdFoliNext()+1)*numRows*numCols, numCells);
  }

//---------------------------------------

  // cell pos X local
  public float GetCellPosX(int i) {
    // The page index, e.g. 4x3 grid, cell 25 gives 25/12 = 2.
    idFoliQuePertanyCell = GetIdFoli(i);

    if(flagHor) {
      // Adds the column offset to one foli width plus groupMargin for every earlier foli; e.g.
      // 4x3, cell 25, step 1, margin 0.5 gives 1 + 8 + 1 = 10.
      fHelp = cellDistX*(i%numCols) + idFoliQuePertanyCell*cellDistX*numCols+idFoliQuePertanyCell*groupMargin;
    } else {      
      fHelp = cellDistX*(i%numCols);
    }    

	return fHelp;
  }

//---------------------------------------

  // cell pos y local
  public float GetCellPosY(int i) {
    idFoliQuePertanyCell = GetIdFoli(i);

    if(flagHor) {
      // Subtracts the foli's first index, then integer-divides by numCols to get the row inside
      // the foli; cell 25 in a 4x3 grid gives (25 - 24) / 4 = 0.
      fHelp = cellDistY*Mathf.Floor((i - idFoliQuePertanyCell*numCols*numRows)/numCols);
    } else {
      // Stacked folis take the per-foli offset on Y rather than X.
      fHelp = cellDistY*Mathf.Floor((i - idFoliQuePertanyCell*numCols*numRows)/numCols) + idFoliQuePertanyCell*cellDistY*numRows+idFoliQuePertanyCell*groupMargin;
    }

	return fHelp;
  }

//---------------------------------------

  public float GetFoliLong() {
    // Returns the foli's extent along the axis the folis are laid out on.
    if(flagHor) {
      return GetFoliW();
    }
    return GetFoliH();
  }

//---------------------------------------

  public int GetIdFoli(int _idCell) {
    // Integer division already floors non-negative indices.
    return (int)Mathf.Floor(_idCell/(numCols*numRows));
  }

//---------------------------------------

  public float GetFoliW() {
    return cellDistX*numCols;
  }

//---------------------------------------

  public float GetFoliH() {
    return cellDistY*numRows;
  }

}
