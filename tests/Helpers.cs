using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// WinForms, the current directory and environment variables are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the next modal form (MessageBox, SaveFileDialog) that opens on this thread, from a
/// WinForms timer, and records every form it answered.
/// </summary>
sealed class DialogAnswer : IDisposable
{
    private readonly Timer timer = new Timer { Interval = 100 };
    public readonly List<Form> Answered = new List<Form>();

    public DialogAnswer(Action<Form> answer)
    {
        timer.Tick += (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (form != null)
            {
                Answered.Add(form);
                answer(form);
            }
        };
        timer.Start();
    }

    public static IEnumerable<Control> All(Control parent)
    {
        return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    /// <summary>Types a path into a SaveFileDialog and presses Save.</summary>
    public static DialogAnswer SaveAs(string path)
    {
        return new DialogAnswer(form =>
        {
            All(form).OfType<ComboBox>().First(c => c.Text != "Excel文件").Text = path;
            All(form).OfType<Button>().First(b => b.Text == "Save").PerformClick();
        });
    }

    public static DialogAnswer Press(string button)
    {
        return new DialogAnswer(form => All(form).OfType<Button>().First(b => b.Text == button).PerformClick());
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}

/// <summary>A folder of the test's own, removed afterwards.</summary>
public abstract class TempFolder : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "baseclass-tests-" + Guid.NewGuid().ToString("N"));

    protected TempFolder()
    {
        Directory.CreateDirectory(Dir);
    }

    protected string PathOf(string name)
    {
        return Path.Combine(Dir, name);
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}
