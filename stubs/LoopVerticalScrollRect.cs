// Stand-in for LoopScrollRect's vertical list: a pool of cells, fewer than the rows, reused for
// the rows shown at the current position, each told its row by ScrollCellIndex.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {

    public class LoopVerticalScrollRect : MonoBehaviour {
        public int totalCount;
        public List<GameObject> m_listCells = new List<GameObject>();
        private float m_fPosition = 1f;
        private int m_nFirstRow = -1;

        // 1 shows the first rows, 0 the last.
        public float verticalNormalizedPosition {
            get { return m_fPosition; }
            set {
                m_fPosition = value;
                if (FirstRow() != m_nFirstRow) {
                    CalculateLayoutInputVertical();
                }
            }
        }

        public void CalculateLayoutInputVertical() {
            m_nFirstRow = FirstRow();
            for (int i = 0; i < m_listCells.Count; i++) {
                m_listCells[i].SetActive(m_nFirstRow + i < totalCount);
                if (m_nFirstRow + i < totalCount) {
                    m_listCells[i].SendMessage("ScrollCellIndex", m_nFirstRow + i);
                }
            }
        }

        private int FirstRow() {
            return (int)Math.Round((1f - Math.Clamp(m_fPosition, 0f, 1f)) * Math.Max(0, totalCount - m_listCells.Count));
        }
    }
}
