using GALRERIO.Views;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void NewInstallStartsOnTheIntroWithTheServedText()
        {
            Start();

            var intro = WaitFor<LaunchPageIntro>();
            WaitUntil(() => Named<Label>(intro, "lblIntroduction").Text == Store.Content["RalsaLioIntroductionDesc"], "the intro text");
        }
    }
}
