/*
 * Holds one runner's batting order, current and destination base, and out flag.
 */
using UnityEngine;

public class RunnerInfo {
	public int BattingOrder	{ get; set; }
	public BaseType CurrentBase	{ get; set; }
	public BaseType DestinationBase	{ get; set; }
	public bool IsOut	{ get; set; }
}
