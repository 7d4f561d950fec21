namespace BCSConnector.Generator
{
    /// <summary>
    /// The language of an exported Visual Studio project.
    /// </summary>
    internal enum CodeLanguage
    {
        CSharp,
        VisualBasic
    }
}
