/*
 * Serializable name and GameObject pair that Unity can show in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Injection
{
    public string name;
    public GameObject value;
}
