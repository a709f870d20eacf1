using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameClient
{
    /// <summary>The 5 by 5 board: cells[row][column], row 0 at the bottom.</summary>
    public class Gird : MonoBehaviour
    {
        private const int Size = 5;
        private const float CellSize = 100;
        private const float MergeTime = 0.3f;

        public Cell[][] cells;
        public Queue<int> dropQueue = new Queue<int>();
        /// <summary>Raised one frame after BeginGame, so its caller can subscribe first.</summary>
        public event Action afterBeginGame;
        public event Action<int> afterMerge;
        public event Action<int> cycleEnd;
        private bool cycleRunning;
        private int cycleCount;

        public void BeginGame(int[][] values)
        {
            cells = cells ?? Enumerable.Range(0, Size).Select(row => Enumerable.Range(0, Size).Select(column =>
                MakeCell(row, column)).ToArray()).ToArray();
            foreach (Cell cell in cells.SelectMany(row => row))
            {
                cell.Value = values[cell.Row][cell.Column];
            }
            StartCoroutine(RaiseBegin());
        }

        /// <summary>Ignored while a cycle runs or with no life left.</summary>
        public void Tap(Cell cell)
        {
            Life life = GameBoard.Ins.Life;
            if (cycleRunning || life.Value == 0)
            {
                return;
            }
            life.Value--;
            cell.Value++;
            StartCoroutine(Cycle(cell));
        }

        private Cell MakeCell(int row, int column)
        {
            Cell cell = new GameObject("Cell").AddComponent<Cell>();
            cell.Row = row;
            cell.Column = column;
            cell.Gird = this;
            cell.transform.position = new Vector3(column * CellSize, row * CellSize, 0);
            ((RectTransform)cell.transform).sizeDelta = new Vector2(CellSize, CellSize);
            return cell;
        }

        private IEnumerator RaiseBegin()
        {
            yield return null;
            if (afterBeginGame != null)
            {
                afterBeginGame();
            }
        }

        /// <summary>Merges groups of three or more into their first cell; the next is the first found from [0][0].</summary>
        private IEnumerator Cycle(Cell tapped)
        {
            cycleRunning = true;
            int combo = 0;
            for (List<Cell> group = GroupOf(tapped); group.Count >= 3;
                 group = cells.SelectMany(row => row).Select(GroupOf).FirstOrDefault(next => next.Count >= 3) ?? new List<Cell>())
            {
                yield return new WaitForSeconds(MergeTime);
                Merge(group, ++combo);
            }
            cycleRunning = false;
            if (cycleEnd != null)
            {
                cycleEnd(++cycleCount);
            }
        }

        /// <summary>
        /// Merges the group into its first cell; the numbers fall and the empty cells fill, column 0 to 4
        /// and bottom to top, from dropQueue, else at random.
        /// </summary>
        private void Merge(List<Cell> group, int combo)
        {
            int merged = group[0].Value + 1;
            group.ForEach(cell => cell.Value = 0);
            group[0].Value = merged;
            GameBoard board = GameBoard.Ins;
            board.Life.Value = Math.Min(board.Life.Value + 1, Life.Max);
            board.Score += merged;
            if (afterMerge != null)
            {
                afterMerge(combo);
            }
            for (int column = 0; column < Size; column++)
            {
                List<int> fallen = cells.Select(row => row[column].Value).Where(number => number != 0).ToList();
                for (int row = 0; row < Size; row++)
                {
                    cells[row][column].Value = row < fallen.Count ? fallen[row]
                        : dropQueue.Count > 0 ? dropQueue.Dequeue() : UnityEngine.Random.Range(1, 6);
                }
            }
        }

        /// <summary>The cells joined to start up, down, left or right with its number; start first.</summary>
        private List<Cell> GroupOf(Cell start)
        {
            List<Cell> group = new List<Cell> { start };
            for (int i = 0; i < group.Count; i++)
            {
                group.AddRange(cells.SelectMany(row => row).Where(cell => cell.Value == start.Value && !group.Contains(cell)
                    && Math.Abs(cell.Row - group[i].Row) + Math.Abs(cell.Column - group[i].Column) == 1).ToList());
            }
            return group;
        }
    }
}
