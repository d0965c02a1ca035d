/*
 * Backs the pages with a list of models whose count is ItemCount. After every Clear or AddRange,
 * UpdateItems passes each model to the view at the same index, then lets the base clamp the page
 * and refresh navigation.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SnappingScrollView<TModel, TView> : SnappingScrollView<TView> where TView : PagedListRow<TModel>
{
    public TView ItemPrefab;

    List<TModel> items = new List<TModel>();

    public override int ItemCount
    {
        get { return items.Count; }
    }

    public void Clear()
    {
        items.Clear();
        UpdateItems();
    }

    public void AddRange(IEnumerable<TModel> collection)
    {
        items.AddRange(collection);
        UpdateItems();
    }

    protected override void UpdateItems()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            // ItemViews needs at least as many entries as there are models.
            ItemViews[i].Initialize(items[i]);
        }

        base.UpdateItems();
    }
}
