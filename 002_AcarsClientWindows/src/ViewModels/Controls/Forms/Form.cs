#nullable enable

using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Acars.Client.Windows.ViewModels.Bindings;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels.Controls.Forms;

public class Form : ObservableValidator, IDisposable
{
    public Form(IList<Field>? fields = null) {
        Fields.CollectionChanged += OnFieldsCollectionChanged;

        if (fields != null) {
            foreach (var field in fields) {
                Fields.Add(field);
            }
        }
    }

    public ObservableCollection<Field> Fields { get; set; } = [];


    public virtual void Dispose() {
        GC.SuppressFinalize(this);
        Fields.CollectionChanged -= OnFieldsCollectionChanged;
    }


    private void OnFieldsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
    }
}
