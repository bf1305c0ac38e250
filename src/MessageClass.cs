using System.Windows.Forms;

namespace SystemClass
{
    public static class MessageClass
    {
        public static void Show(string Message, string Caption)
        {
            MessageBox.Show(Message, Caption);
        }
    }
}
