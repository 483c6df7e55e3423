using UnityEngine;
using System;
using System.Collections.Generic;

public class CUIListView : MonoBehaviour
{
	public GameObject itemPrefab;

	public Action<int, GameObject> OnUpdateItem;
	public Func<int> OnGetItemCount;

	List<CListViewItem> mItems = new List<CListViewItem>();

	public void Init()
	{
		Reset();
	}

	// Makes one item object per index (named after the prefab and its index) and fills them.
	public void Reset()
	{
		foreach (CListViewItem item in mItems)
		{
			item.m_GameObject.SetActive(false);
			Destroy(item.m_GameObject);
		}
		mItems.Clear();

		int count = OnGetItemCount();
		for (int i = 0; i < count; i++)
		{
			CListViewItem item = new CListViewItem();
			item.m_Index = i;
			item.m_GameObject = Instantiate(itemPrefab, transform);
			item.m_GameObject.name = itemPrefab.name + i;
			item.m_GameObject.SetActive(true);
			mItems.Add(item);
		}
		Refresh(false);
	}

	public void Refresh(bool keepPosition)
	{
		foreach (CListViewItem item in mItems)
			OnUpdateItem(item.m_Index, item.m_GameObject);
	}

	// Every item stays shown (the list has no viewport here), so each index is already in view.
	public void SetFocus(int index)
	{
	}
}
