/*
 * Subclass of Syncfusion's SfImageEditor that adds no behaviour. Its four constructors pass
 * straight to the base ones, including the attribute-set forms a layout inflater calls when the
 * view is declared in XML.
 */
using Android.Content;
using Android.Util;
using Syncfusion.SfImageEditor.Android;

namespace DraroVo.classes
{
    public class ImageEditorRevised : SfImageEditor
    {
        public ImageEditorRevised(Android.Content.Context context) : base(context)
        {
        }

        public ImageEditorRevised(Android.Content.Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public ImageEditorRevised(Context context, IAttributeSet attribute, int defaultStyleAttribute) : base(context, attribute, defaultStyleAttribute)
        {
        }

        public ImageEditorRevised(Context context, IAttributeSet attribute, int defaultStyleAttribute, int defaultStyleResource) : base(context, attribute, defaultStyleAttribute, defaultStyleResource)
        {
        }
    }
}
