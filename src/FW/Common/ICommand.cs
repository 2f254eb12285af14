namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// 機器コマンド (コマンド部品の共通型)
    /// </summary>
    public interface ICommand
    {
    }
}
