/*
 * Not code of the app: the members of classes still out of the build (DraroVo.csproj lists them) that
 * files in the build name, with the shapes of the real ones, so that the build stays whole while
 * files come in. A class here goes when its real file comes into the build (the compiler reports the
 * duplicate). The screens are blank until then.
 */
using AndroidX.AppCompat.App;
using DraroVo.Models;

namespace DraroVo
{
    // Out of the build: PostActivity.cs, ZenvariaService.cs.
    public class PostActivity : AppCompatActivity
    {
        public static int PaperCount;
    }

    public class ZenvariaService
    {
        public static PersonalInfo PInfo;
        public static bool? BanooAccess, FullAccess, ZenvariaChat;
    }

    // Still to be written (docs/missing.md §4).
    public class ActiveActivity : AppCompatActivity { }
    public class SendingActivationCodeActivity : AppCompatActivity { }
    public class CalendarActivity : AppCompatActivity { }
    public class PostListMessageActivity : AppCompatActivity
    {
        public static int CountShow;
    }
}
