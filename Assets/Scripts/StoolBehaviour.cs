/*
 * Adds nothing to ItemBehaviour; a stool uses only the base item behaviour.
 */
using UnityEngine;
using System.Linq.Expressions;

public class StoolBehaviour : ItemBehaviour 
{
}
