/*
 * Unity UI Text subclass whose Awake only runs Text's own setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable : Text
{
    protected override void Awake()
    {
        base.Awake();
    }
}
