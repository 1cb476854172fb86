/*
 * Plain data holder with one settable text property.
 */
namespace Syvevo.ArcheryLife.Android.Models
{
    public class Model1
    {
        public string Text { get; set; }
    }
}
