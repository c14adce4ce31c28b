/*
 * Holds a main-scene option and a shared depth-rate value.
 */
using System.ComponentModel;
using UnityEngine;

public class GameMainOptions
{
    [Category("Main Scene")]
    public int GameMainValue { get; set; }

	public static float kSpecialUnitCompleteDepthRate = 0.7f;
}
