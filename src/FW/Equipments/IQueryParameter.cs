namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// コマンド問い合わせのパラメータ (目印のインタフェース)
    /// </summary>
    public interface IQueryParameter
    {
    }
}
