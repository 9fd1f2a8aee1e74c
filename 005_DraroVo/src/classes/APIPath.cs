// The namespace DraroVo.classes.APIPath that SelectGalleryImageActivity and SelectImageActivity import
// (docs/missing.md §5): the reply shape of the server's JSON actions.
namespace DraroVo.classes.APIPath
{
    /// <summary>A JSON reply: a result code ("1" done, "0"/"-1" refused or failed), a message for the user and the data.</summary>
    public class ZenvariaJsonResult
    {
        public string Result { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
