/*
 * Declares two attributes: one that marks an assembly, and one that attaches an integer priority
 * to a class.
 */
using System;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Assembly)]
public class ExtensionAssembly : Attribute
{
    
}

[AttributeUsage(AttributeTargets.Class)]
public class ProcessingPriority : Attribute
{
    public int priority;
    public ProcessingPriority(int newPriority)
    {
        priority = newPriority;
    }
}
