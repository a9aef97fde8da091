/*
 * Holds the upgrade slots that ScrollViewLoader moves into its grid and back.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollItemViewCollection : MonoBehaviour
{
	public List<ScrollItemUpgrade> scrollItemViews = new List<ScrollItemUpgrade>();
}
