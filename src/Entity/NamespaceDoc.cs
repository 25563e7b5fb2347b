namespace ValriTia.Entity
{
    /// <summary>
    /// ValriTia.Entity 名前空間の宣言用クラス（PhpAccess.5.cs の using を解決するためのもの）
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
