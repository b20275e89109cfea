/*
 * Widget with no behaviour of its own. DoDataExchange does nothing.
 */
using PriveLio;
using UnityEngine;

public class DefaultBoardHandler : MonoBehaviour, IHandlerBase, IWidget
{
	public void DoDataExchange()
	{
	}
}
