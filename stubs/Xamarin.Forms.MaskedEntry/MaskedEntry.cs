// Stand-in for the Xamarin.Forms.MaskedEntry control: an Entry whose text is kept in the form of
// its Mask, each X taking the next typed character and the mask's other characters put in
// between as they stand. What runs past the mask is dropped.
using System.Linq;
using System.Text;

namespace Xamarin.Forms.MaskedEntry
{
    public class MaskedEntry : Entry
    {
        public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedEntry), null);

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public MaskedEntry()
        {
            TextChanged += (sender, e) =>
            {
                if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue))
                    return;
                var typed = e.NewTextValue.Where(c => !Mask.Contains(c) || c == 'X').GetEnumerator();
                var text = new StringBuilder();
                bool more = typed.MoveNext();
                foreach (char m in Mask.TakeWhile(_ => more))
                {
                    if (m == 'X')
                    {
                        text.Append(typed.Current);
                        more = typed.MoveNext();
                    }
                    else
                        text.Append(m);
                }
                if (text.ToString() != e.NewTextValue)
                    Text = text.ToString();
            };
        }
    }
}
