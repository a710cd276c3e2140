/*
 * Event payload carrying a property name and an untyped value.
 */
using System;
using UnityEngine;

public class PropertyChangedEventArgs : EventArgs
{
    public string name;
    public object value;
}
