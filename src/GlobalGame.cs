/*
 * Looks up five named Unity layers once and stores their indices in static fields, which read 0
 * until init has run.
 */
using UnityEngine;

public class GlobalGame 
{
	public static int LAYER_BLOC;
	public static int LAYER_SOCLE;
	public static int LAYER_SUSPENDU;
	public static int LAYER_PHANTOM;
	public static int LAYER_CURRENT = 0;
		
	public static void init()
	{
		LAYER_CURRENT = LayerMask.NameToLayer("current");
		LAYER_BLOC = LayerMask.NameToLayer("bloc");
		LAYER_SOCLE = LayerMask.NameToLayer("socle");
		LAYER_SUSPENDU = LayerMask.NameToLayer("suspendu");
		LAYER_PHANTOM = LayerMask.NameToLayer("phantom");
	}
	
}
