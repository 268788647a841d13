using System.Windows;

namespace Coletor
{
    public partial class App : Application
    {
    }
}
