/*
 * A ResourceLoaderBase subclass with no members of its own, tagged with RequireEditor naming its
 * own type.
 */
using Ninject;
using Ninject.Parameters;
using UnityEngine;

[RequireEditor(typeof(ModelManager))]
public class ModelManager : ResourceLoaderBase
{
}
