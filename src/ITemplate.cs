namespace ValriTia
{
    /// <summary>
    /// テンプレート用エンティティの目印となるインターフェース
    /// </summary>
    public interface ITemplate
    {
    }
}
