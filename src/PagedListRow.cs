/*
 * Base for a list row component that fills itself from one model item through Initialize.
 */
using UnityEngine;

public abstract class PagedListRow<TModel> : MonoBehaviour
{
	public abstract void Initialize(TModel data);
}
