/*
 * Declares a serializable Data group of one flag and two integers, and a component that exposes
 * them with a StepModifier for inspector editing.
 */
using UnityEngine;

[System.Serializable]
public class Data
{
    public bool a;
    public int c;
    public int d;

    public override string ToString()
    {
        return "Condition: " + a.ToString() + "; First int: " + c.ToString() + "; Second int:" + d.ToString();
    }
}

public class CustomEditorTest : MonoBehaviour
{

    public bool b;
    public int i;

    public Data d;
    public StepModifier StepModifier;
}
