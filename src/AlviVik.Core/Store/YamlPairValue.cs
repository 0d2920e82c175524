using System.Numerics;
using System.Runtime.CompilerServices;

namespace AlviVik.Core.Store;

/// <summary>
/// A YAML mapping pair that preserves duplicate keys.
/// </summary>
public sealed record YamlPairValue(string Key, YamlValue Value);
