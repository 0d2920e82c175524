namespace AlviVik.Core.Store;

/// <summary>
/// A frontmatter value as it was parsed: the parsed node plus the canonical
/// text of the value, so an unchanged value can be written back byte for byte.
/// </summary>
public sealed record PreservedValue(YamlNode Node, string Canon);
