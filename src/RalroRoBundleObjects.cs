using System;
using System.Collections.Generic;

/// <summary>
/// The assets one thing uses (e.g. the clips of a sound), as references into the asset bundles.
/// </summary>
[Serializable]
public class RalroRoBundleObjects
{
    public List<RalroRoBundleObject> bundleObjects = new List<RalroRoBundleObject>();
}
