/*
 * Holds the board as a flat list of cells indexed row * 9 + column, so 40 is the center and 0, 8,
 * 72 and 80 are the corners. The constructor registers the instance in ModelHelper.model, which
 * other code uses as the live board. Letters placed this turn have a value but a state other than
 * Letter; SaveLetters commits them and CancelUnconfirmedLetters wipes them. The board can be
 * written to and read back from a tab-separated file.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Model
{
	public List<Cell> cells = new List<Cell>();
	readonly List<int> cornerCellsIndexes = new List<int> {0, 8, 72, 80 };
	readonly int centralCellIndex = 40;
	public List<int> starsCellsIndexes = new List<int> { 4, 12, 14, 20, 24, 28, 34, 36, 44, 46, 52, 56, 60, 66, 68, 76 };
	public List<int> obstaclesCellsIndexes = new List<int>();
	public List<int> obstaclesTypeIndexes = new List<int>();
    
    public Model()
    {
	    ModelHelper.model = this;
    }

	public void CreateModel(int size)
    {
	    cells = new List<Cell>();
		for (int i = 0; i < size; i++) {
			for (int j = 0; j < size; j++) {
				Cell cell = new Cell();
				// Since 9 is odd, index parity forms a checkerboard.
				cell.isEven = (size * i + j) % 2 == 0;
				if (i == 4 && j == 4) {
					cell.isCentral = true;
				}
				// Corner state takes priority over star; the fixed index lists assume a size of 9.
				if (cornerCellsIndexes.Contains(size * i + j)) {
					cell.state = Cell.State.Corner;
				}
				else if (starsCellsIndexes.Contains(size * i + j)) {
					cell.state = Cell.State.Star;
				}
				cells.Add(cell);
			}
		}
	}

    public void HighlightCellInPosition(int cellIndex)
    {
	    if (cellIndex == -1) {
		    foreach (Cell cell in cells) {
			    cell.isHighlighted = false;
		    }
	    }
		else {
		    // A non-negative index lights its whole row and column, e.g. 40 lights row 4 and
		    // column 4; -1 clears every cell.
		    int cellXPostion = cellIndex % 9;
			int cellYPosition = cellIndex / 9;
			for (int i = 0; i < cells.Count; i++) {
				if (i % 9 == cellXPostion || i / 9 == cellYPosition) {
					cells[i].isHighlighted = true;
				}
				else
					cells[i].isHighlighted = false;
			}
		}
    }

    public void SaveLetters(List<int> positions)
    {
	    foreach (int position in positions) {
		    cells[position].state = Cell.State.Letter;
	    }
    }

    public void CancelUnconfirmedLetters()
    {
	    foreach (Cell cell in cells) {
		    // Cells that are not committed Letters lose their value and player, while star and
		    // corner cells keep their state.
		    if (cell.state != Cell.State.Letter) {
			    cell.value = string.Empty;
			    cell.playerindex = 0;
		    }
	    }
    }

    public List<int> GetUncomfirmedLetters()
    {
	    List<int> newLetters = new List<int>();
	    for (int i = 0; i < cells.Count; i++) {
		    if (cells[i].value != string.Empty && cells[i].state != Cell.State.Letter) {
			    newLetters.Add(i);
		    }
	    }
	    return newLetters;
    }

    public void SetLetterInPosition(string value, int position)
    {
		if(position < 0)
			return;
	    cells[position].value = value;
	    // Records the placing side; GetUsedCornerCellIndex treats a non-zero playerindex as a used
	    // corner.
	    cells[position].playerindex = GameSessionManager.GetPlayerIndex();
    }

    public void GenerateObstaclePositions()
    {
		obstaclesCellsIndexes.Clear();
		obstaclesTypeIndexes.Clear();
	    if (!Configuration.config.IsTreesEnabled) {
		    return;
	    }
	    int treeCount = 0;
	    while (treeCount < Configuration.config.TreesDensity) {
		    // Int Random.Range excludes 80, so candidates run from 1 to 79; reserved or already
		    // taken cells are rerolled until TreesDensity cells are chosen.
		    int obstacleCellIndex = Random.Range(1, 80);
		    if (obstacleCellIndex == centralCellIndex || cornerCellsIndexes.Contains(obstacleCellIndex) ||
		        starsCellsIndexes.Contains(obstacleCellIndex) || obstaclesCellsIndexes.Contains(obstacleCellIndex)) {
			    continue;
		    }
		    treeCount++;
		    obstaclesCellsIndexes.Add(obstacleCellIndex);
		    obstaclesTypeIndexes.Add(Random.Range(0, 4));
	    }
    }

    public int GetObstacleTypeByCell(Cell cell)
    {
	    try {
		    // A cell that is not an obstacle gives index -1, the list indexer throws, and the
		    // catch returns type 0.
		    return obstaclesTypeIndexes[obstaclesCellsIndexes.IndexOf(cells.IndexOf(cell))];
	    }
	    catch {
		    return 0;
	    }
    }

    public void LoadModel()
    {
	    if (System.IO.File.Exists(Application.persistentDataPath + "/savedModel.gd")) {
		    List<Cell> loadedCells = new List<Cell>();
		    foreach (string line in System.IO.File.ReadAllLines(Application.persistentDataPath + "/savedModel.gd")) {
			    string[] fields = line.Split('\t');
			    // Lines with fewer than six tab-separated fields are skipped; a field that fails
			    // to parse leaves state Empty and flags false or 0.
			    if (fields.Length < 6) {
				    continue;
			    }
			    Cell cell = new Cell();
			    cell.value = fields[0];
			    int number;
			    if (int.TryParse(fields[1], out number)) {
				    cell.state = (Cell.State) number;
			    }
			    bool.TryParse(fields[2], out cell.isHighlighted);
			    bool.TryParse(fields[3], out cell.isEven);
			    int.TryParse(fields[4], out cell.playerindex);
			    bool.TryParse(fields[5], out cell.isCentral);
			    loadedCells.Add(cell);
		    }
		    // The loaded list replaces cells whole, so its length follows the file.
		    cells = loadedCells;
	    }
    }

    public void SaveModel()
    {
	    using (System.IO.StreamWriter writer = System.IO.File.CreateText(Application.persistentDataPath + "/savedModel.gd")) {
		    foreach (Cell cell in cells) {
			    writer.WriteLine(string.Join("\t", new string[] {
				    cell.value,
				    ((int) cell.state).ToString(),
				    cell.isHighlighted.ToString(),
				    cell.isEven.ToString(),
				    cell.playerindex.ToString(),
				    cell.isCentral.ToString()
			    }));
		    }
	    }
    }

    public int GetUsedCornerCellIndex()
    {
	    foreach (int index in cornerCellsIndexes) {
		    if (cells[index].playerindex != 0) {
			    return index;
		    }
	    }
	    return 0;
    }
}
