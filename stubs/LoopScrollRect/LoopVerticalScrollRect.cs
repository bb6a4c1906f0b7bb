// Stands in for the LoopScrollRect plug-in's LoopVerticalScrollRect: a scroll list that makes and fills its own cells.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A vertical list that makes its cells with the factory it is given and fills each cell by its row
/// index. Nothing is drawn, so every row counts as in view and has a cell; cells left over are hidden
/// and kept for later rows.
/// </summary>
public class LoopVerticalScrollRect : UIBehaviour
{
	[NonSerialized] int m_totalCount = 0;
	[NonSerialized] Func<RectTransform> m_createCell = null;
	[NonSerialized] Action<GameObject, int> m_setCellData = null;
	[NonSerialized] List<RectTransform> m_cells = new List<RectTransform>();

	/// <summary>How fast the list springs back when pulled past its end.</summary>
	public float elasticity { get; set; } = 0.1f;

	public void Init(int totalCount, Func<RectTransform> createCell, Action<GameObject, int> setCellData)
	{
		m_createCell = createCell;
		m_setCellData = setCellData;
		m_totalCount = totalCount;
		RefreshScroll();
	}

	/// <summary>The new row count is used by the next refresh.</summary>
	public void ChangeTotalCount(int totalCount)
	{
		m_totalCount = totalCount;
	}

	/// <summary>Fills a cell for each row, in row order, making the cells that are missing.</summary>
	public void RefreshScroll()
	{
		for (int i = 0; i < m_totalCount; ++i)
		{
			if (m_cells.Count <= i)
			{
				m_cells.Add(m_createCell());
			}
			m_cells[i].gameObject.SetActive(true);
			m_setCellData(m_cells[i].gameObject, i);
		}
		for (int i = m_totalCount; i < m_cells.Count; ++i)
		{
			m_cells[i].gameObject.SetActive(false);
		}
	}

	/// <summary>Empties the list: every cell is hidden and kept.</summary>
	public void ClearCells()
	{
		m_totalCount = 0;
		RefreshScroll();
	}
}
