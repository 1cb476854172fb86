namespace Syvevo.ArcheryLife.Android
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int WebView = 0x7f050000;
        }

        public partial class Layout
        {
            public const int Main = 0x7f030000;
        }
    }
}
