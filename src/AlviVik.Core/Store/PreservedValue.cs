namespace AlviVik.Core.Store;

/// <summary>
/// A frontmatter value as it was parsed (PRODUCT §12.3.1): the parsed node plus the canonical
/// text of the value, so an unchanged value can be written back byte for byte.
/// </summary>
public sealed record PreservedValue(YamlNode Node, string Canon);
