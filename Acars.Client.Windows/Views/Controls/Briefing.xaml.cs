/*
 * Shows the flight plan briefing as plain text in a document viewer and refreshes it whenever the
 * app manager publishes a non-null flight plan while the control is active. HTML briefings are
 * parsed, stripped of images and links, reduced to their inner text with some fixed labels
 * removed, and the images are then added below the text as separate paragraphs. A plan with no
 * briefing text gets a fixed notice instead.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Managers.Interfaces;
using ReactiveUI;

namespace Acars.Client.Windows.Views.Controls;

public partial class Briefing : UserControl, IActivatableViewModel
{
    private readonly IAppManager _appManager;
    public ViewModelActivator Activator { get; } = new();

    public Briefing(BriefingViewModel viewModel, IAppManager appManager)
    {
        DataContext = viewModel;
        _appManager = appManager;
        InitializeComponent();

        // The subscription lives only while the view is activated and is disposed on deactivation;
        // the placeholder text covers the time before any plan arrives.
        this.WhenActivated(RegisterListeners);
        SetText("No flightplan loaded");
    }

    private void RegisterListeners(CompositeDisposable disposable)
    {
        // Updates are moved to the UI thread because they change the FlowDocument; null plans are
        // skipped, so the text last shown stays.
        _appManager
            .WhenAnyValue(x => x.Flightplan)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Do(flightplan =>
            {
                if (string.IsNullOrEmpty(flightplan.Briefing))
                {
                    SetText("Briefing is available only for Simbrief or VMSAcars Flightplans");
                    return;
                }

                ShowBriefing(flightplan.Briefing);
            })
            .Subscribe()
            .DisposeWith(disposable);
    }

    private void SetText(string text)
    {
        BriefingViewer.Document.Blocks.Clear();
        BriefingViewer.Document.Blocks.Add(new Paragraph(new Run(text)));
    }

    private void ShowBriefing(string html)
    {
        if (string.IsNullOrEmpty(html))
        {
            return;
        }

        var doc = new HtmlAgilityPack.HtmlDocument();
        // If parsing throws, the document keeps whatever it showed before.
        try
        {
            doc.LoadHtml(html);
        }
        catch (Exception)
        {
            return;
        }


        var imageUrlList = new List<string>();
        // SelectNodes returns null rather than an empty collection when nothing matches, hence the
        // null checks. Every img is removed from the tree, and only non-empty src values are kept
        // for display later.
        var images = doc.DocumentNode.SelectNodes("//img");
        if (images != null)
        {
            foreach (var node in images)
            {
                var src = node.GetAttributeValue("src", "");
                if (!string.IsNullOrEmpty(src))
                {
                    imageUrlList.Add(src);
                }

                node.Remove();
            }
        }

        // Links are removed together with their content, so link text does not appear in the
        // briefing.
        var links = doc.DocumentNode.SelectNodes("//a");
        if (links != null)
        {
            foreach (var node in links)
            {
                node.Remove();
            }
        }

        var textContent = doc.DocumentNode.InnerText;

        if (string.IsNullOrEmpty(textContent))
        {
            BriefingViewer.Document.Blocks.Clear();
            return;
        }

        // These are plain substring replacements on the extracted text: for example "Fuel = Route"
        // becomes "Fuel =", and the other labels are deleted outright.
        textContent = textContent.Replace("= Route", "=");
        textContent = textContent.Replace("SigWx 1 of 1", "");
        textContent = textContent.Replace("SigWx 1 of 2", "");
        textContent = textContent.Replace("SigWx 2 of 2", "");
        textContent = textContent.Replace("UAD 1 of 3", "");
        textContent = textContent.Replace("UAD 2 of 3", "");
        textContent = textContent.Replace("UAD 3 of 3", "");
        textContent = textContent.Replace("Vertical profile", "");

        textContent = textContent.Trim();
        
        BriefingViewer.Document.Blocks.Clear();
        BriefingViewer.Document.Blocks.Add(new Paragraph(new Run(textContent)));

        if (imageUrlList.Count == 0)
        {
            return;
        }

        // Each src must form an absolute Uri; relative or malformed values throw and are skipped.
        // Each image that loads becomes its own paragraph, 600 wide, below the text.
        foreach (var imageUrl in imageUrlList)
        {
            BitmapImage bitmapImage;
            try
            {
                bitmapImage = new BitmapImage(new Uri(imageUrl));
            }
            catch (Exception)
            {
                continue;
            }

            var image = new Image
            {
                Source = bitmapImage,
                Width = 600
            };

            var paragraph = new Paragraph();
            paragraph.Inlines.Add(image);
            BriefingViewer.Document.Blocks.Add(paragraph);
        }
    }
}
