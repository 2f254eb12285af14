using System.Windows.Forms;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// ドラッグドロップ通知
    /// </summary>
    public delegate void NotifyDragDropDelegate(object sender, DragEventArgs e);
}
