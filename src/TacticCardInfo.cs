/*
 * Property bag for a tactic card that stores ImageName and Description directly, with UseCool but
 * no level, cost or runtime state.
 */
using System;

public class TacticCardInfo {
	public int Index				{ get; set; }
	public TacticCardTarget Target	{ get; set; }
	public string Name				{ get; set; }
	public string ImageName			{ get; set; }
	public string Script			{ get; set; }
	public TacticCardUseType UseType	{ get; set; }
	
	public int DrawCool				{ get; set; }
	public int DrawDelay			{ get; set; }
	public int UseCool				{ get; set; }
	public int Endure				{ get; set; }

	public string Description		{ get; set; }
}
