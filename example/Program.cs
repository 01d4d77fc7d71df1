// Console host: launches MainActivity through the Android stand-in, as Android would, then reads lines. A button's
// label clicks that button; pause and resume make those lifecycle calls; quit, or the end of input, ends the app.
// The stand-in prints each change of the screen.
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using XamarinPOC1;

Instrumentation host = new Instrumentation();
MainActivity activity = new MainActivity();
host.RunOnMainSync(() =>
{
    host.CallActivityOnCreate(activity, null);
    host.CallActivityOnResume(activity);
});
int[] buttons = { Resource.Id.button1, Resource.Id.button2, Resource.Id.button3, Resource.Id.button4 };
string line;
while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
{
    if (line == "pause")
    {
        host.RunOnMainSync(() => host.CallActivityOnPause(activity));
    }
    else if (line == "resume")
    {
        host.RunOnMainSync(() => host.CallActivityOnResume(activity));
    }
    else
    {
        Button button = buttons.Select(activity.FindViewById<Button>)
            .FirstOrDefault(b => string.Equals(b.Text, line, StringComparison.OrdinalIgnoreCase));
        if (button != null)
        {
            host.RunOnMainSync(() => button.PerformClick());
        }
    }
}
host.RunOnMainSync(() =>
{
    host.CallActivityOnPause(activity);
    host.CallActivityOnDestroy(activity);
});
