// Stand-in for the phone itself: a main-thread looper, a text screen that prints the shown page
// and turns typed lines into tab switches, toolbar activations and taps, and a Main that loads
// the Android head's built dll and starts its launcher activity.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

/// <summary>
/// Runs posted work on one thread. Async void handlers report to it, so it is idle when nothing
/// is queued and no handler is running.
/// </summary>
public sealed class Looper : SynchronizationContext
{
    readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    readonly object gate = new object();
    int busy;
    ExceptionDispatchInfo crash;

    public Thread Thread { get; }

    public Looper()
    {
        Thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { crash = ExceptionDispatchInfo.Capture(e); }
                OperationCompleted();
            }
        }) { IsBackground = true };
        Thread.Start();
    }

    public override void Post(SendOrPostCallback d, object state)
    {
        OperationStarted();
        queue.Add(() => d(state));
    }

    public override void OperationStarted()
    {
        lock (gate) busy++;
    }

    public override void OperationCompleted()
    {
        lock (gate)
            if (--busy == 0)
                Monitor.PulseAll(gate);
    }

    /// <summary>Runs the action on the looper and waits until it is idle; rethrows a crash.</summary>
    public void Run(Action action)
    {
        Post(_ => action(), null);
        lock (gate)
            while (busy > 0)
                Monitor.Wait(gate);
        var failure = Interlocked.Exchange(ref crash, null);
        failure?.Throw();
    }
}

public sealed class Phone
{
    readonly Looper looper = new Looper();
    FormsAppCompatActivity activity;

    Phone(Type launcher)
    {
        looper.Run(() =>
        {
            activity = (FormsAppCompatActivity)Activator.CreateInstance(launcher);
            activity.Create(null);
        });
    }

    /// <summary>Creates the activity and runs its OnCreate on a new looper, as a phone does.</summary>
    public static Phone Start(Type launcher) => new Phone(launcher);

    public Shell Shell => (Shell)activity.Application.MainPage;

    ShellSection Tab => Shell.CurrentItem.CurrentItem;

    /// <summary>The shown page, built the first time it is asked for, as a renderer would.</summary>
    public Page Page
    {
        get
        {
            Page page = null;
            looper.Run(() => page = ((IShellContentController)Tab.CurrentItem).GetOrCreateContent());
            return page;
        }
    }

    /// <summary>The tabs with the current one marked, the toolbar items and the visible labels.</summary>
    public string Screen()
    {
        var page = Page;
        var screen = new StringBuilder();
        screen.AppendLine(string.Join(" | ", Shell.CurrentItem.Items.Select(t => t == Tab ? "[" + t.Title + "]" : t.Title)));
        foreach (var item in page.ToolbarItems)
            screen.AppendLine("(" + Name(item) + ")");
        foreach (var label in Visible(page).OfType<Label>())
            screen.AppendLine(Text(label));
        return screen.ToString();
    }

    /// <summary>Switches to the tab, activates the toolbar item or taps the label that the line names.</summary>
    public bool Input(string line)
    {
        var page = Page;
        var tab = Shell.CurrentItem.Items.FirstOrDefault(t => t.Title == line);
        var item = page.ToolbarItems.FirstOrDefault(i => Name(i) == line);
        var label = Visible(page).OfType<Label>().FirstOrDefault(l => Taps(l, line).Any());
        Action action;
        if (tab != null)
            action = () => Shell.CurrentItem.CurrentItem = tab;
        else if (item != null)
            action = ((IMenuItemController)item).Activate;
        else if (label != null)
            action = () => { foreach (var tap in Taps(label, line)) tap.SendTapped(label); };
        else
            return false;
        looper.Run(action);
        return true;
    }

    static string Name(ToolbarItem item) => item.Text ?? (item.IconImageSource as FontImageSource)?.Glyph;

    static string Text(Label label) =>
        label.FormattedText == null ? label.Text : string.Concat(label.FormattedText.Spans.Select(s => s.Text));

    // A tapped span's recognizers run, else the label's own, with the label as sender.
    static IEnumerable<TapGestureRecognizer> Taps(Label label, string line)
    {
        var span = label.FormattedText?.Spans.FirstOrDefault(s => s.Text == line && s.GestureRecognizers.Count > 0);
        var recognizers = span?.GestureRecognizers ?? (Text(label) == line ? label.GestureRecognizers : null);
        return recognizers?.OfType<TapGestureRecognizer>() ?? Enumerable.Empty<TapGestureRecognizer>();
    }

    static IEnumerable<Element> Visible(Element element)
    {
        if (element is VisualElement view && !view.IsVisible)
            yield break;
        yield return element;
        foreach (var child in ((IElementController)element).LogicalChildren)
            foreach (var shown in Visible(child))
                yield return shown;
    }

    /// <summary>Loads the head's dll, starts its launcher activity and reads lines until input ends.</summary>
    static void Main(string[] args)
    {
        var head = Path.GetFullPath(args[0]);
        AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            var file = Path.Combine(Path.GetDirectoryName(head), name.Name + ".dll");
            return File.Exists(file) ? context.LoadFromAssemblyPath(file) : null;
        };
        var launcher = AssemblyLoadContext.Default.LoadFromAssemblyPath(head).GetTypes()
            .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var phone = Start(launcher);
        Console.WriteLine(phone.Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!phone.Input(line))
                Console.WriteLine("nothing to tap: " + line);
            Console.WriteLine(phone.Screen());
        }
    }
}
