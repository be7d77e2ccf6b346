// Stand-in for the phone's display and touch screen: prints the page shown as text and takes
// typed touches (tap, type, back, answer, wait). Pages get Appearing and Disappearing as an
// Android renderer sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidStandIn
{
    public sealed class Screen
    {
        private readonly Phone _phone;
        private readonly List<Touchable> _touchables = new List<Touchable>();
        private readonly HashSet<Page> _hooked = new HashSet<Page>();
        private readonly Dictionary<ListView, Dictionary<object, Cell>> _cells = new Dictionary<ListView, Dictionary<object, Cell>>();
        private Application _application;
        private Dialog _dialog;
        private Entry _entry;
        private Grid _number;

        internal Screen(Phone phone)
        {
            _phone = phone;
        }

        private class Touchable
        {
            public string Text;
            public Action Touch;
        }

        private class Dialog
        {
            public string Text;
            public string[] Buttons;
            public Action<string> Answer;
        }

        internal void Attach(Application application)
        {
            _application = application;
            application.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    application.MainPage?.SendDisappearing();
                }
            };
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Show();
                }
            };
            application.ModalPushing += (sender, e) => Top()?.SendDisappearing();
            application.ModalPushed += (sender, e) => Show();
            application.ModalPopped += (sender, e) =>
            {
                e.Modal.SendDisappearing();
                Show();
            };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
                _dialog = new Dialog
                {
                    Text = $"{alert.Title}: {alert.Message}",
                    Buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray(),
                    Answer = answer => alert.SetResult(answer != null && answer == alert.Accept)
                });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) =>
                _dialog = new Dialog
                {
                    Text = sheet.Title,
                    Buttons = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).ToArray(),
                    Answer = sheet.SetResult
                });
        }

        /// <summary>
        /// The page on top: the last modal page, else the main page.
        /// </summary>
        private Page Top() => _application?.NavigationProxy.ModalStack.LastOrDefault() ?? _application?.MainPage;

        /// <summary>
        /// The top page becomes visible: it and the pages it shows get Appearing.
        /// </summary>
        internal void Show()
        {
            var page = Top();
            Hook(page);
            page?.SendAppearing();
        }

        private void Hook(Page page)
        {
            if (page == null || !_hooked.Add(page))
            {
                return;
            }
            // The renderer's native page exists now: what the page held back for it (alerts) runs.
            page.IsPlatformEnabled = true;
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var below = navigation.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault();
                    below?.SendDisappearing();
                    if (IsShown(navigation))
                    {
                        e.Page.SendAppearing();
                    }
                };
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    if (IsShown(navigation))
                    {
                        navigation.CurrentPage?.SendAppearing();
                    }
                };
            }
            if (page is MultiPage<Page> multiPage)
            {
                multiPage.PropertyChanging += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MultiPage<Page>.CurrentPage))
                    {
                        multiPage.CurrentPage?.SendDisappearing();
                    }
                };
                multiPage.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MultiPage<Page>.CurrentPage) && IsShown(multiPage))
                    {
                        Hook(multiPage.CurrentPage);
                        multiPage.CurrentPage?.SendAppearing();
                    }
                };
                foreach (var child in multiPage.Children)
                {
                    Hook(child);
                }
            }
        }

        private IEnumerable<Page> Shown()
        {
            for (var page = Top(); page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                yield return page;
            }
        }

        private bool IsShown(Page page) => Shown().Contains(page);

        /// <summary>
        /// What the screen shows, as text; each element that can be touched is numbered.
        /// </summary>
        public string Render() => _phone.Run(() =>
        {
            _touchables.Clear();
            var text = new StringBuilder();
            var shown = Shown().ToList();
            foreach (var page in shown)
            {
                Hook(page);
            }
            var leaf = shown.LastOrDefault();
            text.AppendLine($"== {leaf?.Title} ==");
            foreach (var tabs in shown.OfType<TabbedPage>())
            {
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(child =>
                    Number(child == tabs.CurrentPage ? $"*{child.Title}*" : child.Title, child.Title, () => tabs.CurrentPage = child))));
            }
            var toolbar = shown.SelectMany(page => page.ToolbarItems).ToList();
            if (toolbar.Count > 0)
            {
                text.AppendLine("toolbar: " + string.Join(" | ", toolbar.Select(item =>
                {
                    var itemText = string.IsNullOrEmpty(item.Text) ? (item.IconImageSource as FileImageSource)?.File : item.Text;
                    return Number(item.IsEnabled ? itemText : itemText + " (disabled)", itemText, () => { if (item.IsEnabled) ((IMenuItemController)item).Activate(); });
                })));
            }
            if (leaf is ContentPage content)
            {
                Walk(content.Content, text, "");
            }
            if (_dialog != null)
            {
                text.AppendLine($"[dialog] {_dialog.Text}");
                text.AppendLine("[dialog] answer: " + string.Join(" | ", _dialog.Buttons));
            }
            return text.ToString();
        });

        private string Number(string shownText, string text, Action touch)
        {
            _touchables.Add(new Touchable { Text = text, Touch = touch });
            return $"[{_touchables.Count}] {shownText}";
        }

        private static string TextOf(Label label) => label.FormattedText?.ToString() ?? label.Text;

        private static TapGestureRecognizer TapOf(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        private void Walk(Element element, StringBuilder text, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var tap = element is View view ? TapOf(view) : null;
            switch (element)
            {
                case Label label:
                    var labelText = TextOf(label);
                    if (tap != null)
                        text.AppendLine(indent + Number(labelText, labelText, () => tap.SendTapped(label)));
                    else if (!string.IsNullOrEmpty(labelText))
                        text.AppendLine(indent + labelText);
                    return;
                case Button button:
                    var buttonText = !string.IsNullOrEmpty(button.Text) ? button.Text : (button.ImageSource as FileImageSource)?.File ?? "button";
                    text.AppendLine(indent + Number(button.IsEnabled ? $"<{buttonText}>" : $"<{buttonText}> (disabled)", buttonText,
                        () => { if (button.IsEnabled) button.SendClicked(); }));
                    return;
                case Entry entry:
                    text.AppendLine(indent + Number(string.IsNullOrEmpty(entry.Text) ? $"entry: ({entry.Placeholder})" : $"entry: {entry.Text}",
                        entry.Placeholder, () => { _entry = entry; _number = null; }));
                    return;
                case Switch toggle:
                    text.AppendLine(indent + Number($"switch: {(toggle.IsToggled ? "on" : "off")}", "switch", () => toggle.IsToggled = !toggle.IsToggled));
                    return;
                case Image image when tap == null && image.Source is FileImageSource file:
                    text.AppendLine(indent + $"(image: {file.File})");
                    return;
                case ProgressBar progress:
                    text.AppendLine(indent + $"progress: {progress.Progress:P0}");
                    return;
                case Grid grid when Wheels(grid).Any():
                    text.AppendLine(indent + Number($"number: {string.Concat(Children(grid).Select(c => (c as Label)?.Text ?? WheelValue(c)))}", "number", () => { _number = grid; _entry = null; }));
                    return;
                case ListView list:
                    WalkList(list, text, indent);
                    return;
                case TableView table:
                    WalkTable(table, text, indent);
                    return;
            }
            if (tap != null)
            {
                var summary = element is Image image ? $"image: {(image.Source as FileImageSource)?.File}" : string.Join(" | ", Texts(element));
                text.AppendLine(indent + Number(summary.Length > 0 ? summary : $"({element.GetType().Name})", summary, () => tap.SendTapped((View)element)));
                return;
            }
            foreach (var child in Children(element))
            {
                Walk(child, text, indent);
            }
        }

        /// <summary>
        /// The number wheels of a picker grid: views that the renderer spins (SendScrollStarted,
        /// Value, SendNumberPickerIdle).
        /// </summary>
        private static List<View> Wheels(Grid grid) => grid.Children.Where(c => c.GetType().GetMethod("SendScrollStarted") != null).ToList();

        private static string WheelValue(Element wheel) => Convert.ToInt32(wheel.GetType().GetProperty("Value").GetValue(wheel)).ToString();

        /// <summary>
        /// Turns each wheel of the picker to its digit of number, as the user would.
        /// </summary>
        private string Spin(Grid grid, string number)
        {
            var wheels = Wheels(grid);
            var precision = Children(grid).SkipWhile(c => !(c is Label)).Count(c => wheels.Contains(c));
            if (!decimal.TryParse(number, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var value))
            {
                return $"not a number: {number}";
            }
            var digits = value.ToString(new string('0', wheels.Count - precision) + (precision > 0 ? "." + new string('0', precision) : ""),
                System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");
            if (digits.Length != wheels.Count)
            {
                return $"the picker has {wheels.Count} wheels";
            }
            for (var i = 0; i < wheels.Count; i++)
            {
                var wheel = wheels[i];
                wheel.GetType().GetMethod("SendScrollStarted").Invoke(wheel, null);
                wheel.GetType().GetProperty("Value").SetValue(wheel, (decimal)(digits[i] - '0'));
                wheel.GetType().GetMethod("SendNumberPickerIdle").Invoke(wheel, null);
            }
            return null;
        }

        private static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentView contentView: return new[] { contentView.Content };
                case ScrollView scroll: return new[] { scroll.Content };
                case ILayoutController layout: return layout.Children;
                default: return Enumerable.Empty<Element>();
            }
        }

        private static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return Enumerable.Empty<string>();
            }
            if (element is Label label)
            {
                var labelText = TextOf(label);
                return string.IsNullOrEmpty(labelText) ? Enumerable.Empty<string>() : new[] { labelText };
            }
            if (element is Image image && image.Source is FileImageSource file)
            {
                return new[] { $"image: {file.File}" };
            }
            return Children(element).Where(child => child != null).SelectMany(Texts);
        }

        private void WalkCell(Cell cell, StringBuilder text, string indent, Action tap)
        {
            string cellText;
            if (cell is TextCell textCell)
            {
                cellText = string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : $"{textCell.Text} - {textCell.Detail}";
                if (cell.GetType().GetProperty("IsSelected")?.GetValue(cell) is bool selected && selected)
                {
                    cellText += " (chosen)";
                }
            }
            else if (cell is ViewCell viewCell && viewCell.View != null && viewCell.View.IsVisible)
            {
                if (Descendants(viewCell.View).Any(e => e is Entry || e is Button || e is Switch))
                {
                    // A cell that holds controls is used through them.
                    Walk(viewCell.View, text, indent);
                    return;
                }
                cellText = string.Join(" | ", Texts(viewCell.View));
                var background = viewCell.View.BackgroundColor;
                if (background != Color.Default && background != Color.White && background.A > 0)
                {
                    cellText += " (shaded)";
                }
                if (viewCell.View.Opacity < 1)
                {
                    cellText += " (dimmed)";
                }
            }
            else
            {
                return;
            }
            var line = Number(cell.IsEnabled ? cellText : cellText + " (disabled)", cellText, () => { if (cell.IsEnabled) tap(); });
            // Android shows context actions only after a long press on the row; here each one is
            // listed and touchable beside its row.
            foreach (var action in cell.ContextActions)
            {
                line += "  " + Number($"<{action.Text}>", action.Text, () => ((IMenuItemController)action).Activate());
            }
            text.AppendLine(indent + line);
        }

        private Cell CellFor(ListView list, DataTemplate template, object item)
        {
            if (!_cells.TryGetValue(list, out var cells))
            {
                _cells[list] = cells = new Dictionary<object, Cell>();
            }
            if (item == null || !cells.TryGetValue(item, out var cell))
            {
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, list);
                }
                cell = template == null ? new TextCell { Text = item?.ToString() } : (Cell)template.CreateContent();
                cell.BindingContext = item;
                cell.Parent = list;
                if (item != null)
                {
                    cells[item] = cell;
                }
            }
            return cell;
        }

        private void WalkList(ListView list, StringBuilder text, string indent)
        {
            var source = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (!list.IsGroupingEnabled)
            {
                for (var i = 0; i < source.Count; i++)
                {
                    var index = i;
                    var cell = CellFor(list, list.ItemTemplate, source[i]);
                    WalkCell(cell, text, indent, () => list.NotifyRowTapped(index, cell));
                }
                return;
            }
            for (var g = 0; g < source.Count; g++)
            {
                var group = source[g];
                var header = list.GroupHeaderTemplate != null ? CellFor(list, list.GroupHeaderTemplate, group) as TextCell : null;
                text.AppendLine(indent + $"-- {(list.GroupHeaderTemplate != null ? header?.Text : group?.ToString())} --");
                var items = (group as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                for (var i = 0; i < items.Count; i++)
                {
                    var groupIndex = g;
                    var index = i;
                    var cell = CellFor(list, list.ItemTemplate, items[i]);
                    WalkCell(cell, text, indent + "  ", () => list.NotifyRowTapped(groupIndex, index, cell));
                }
            }
        }

        private void WalkTable(TableView table, StringBuilder text, string indent)
        {
            foreach (var section in table.Root)
            {
                if (!string.IsNullOrEmpty(section.Title))
                {
                    text.AppendLine(indent + $"-- {section.Title} --");
                }
                foreach (var cell in section)
                {
                    WalkCell(cell, text, indent + "  ", () => ((ITableViewController)table).Model.RowSelected(cell));
                }
            }
        }

        /// <summary>
        /// Takes one typed touch and returns what the screen shows afterwards: tap TEXT|N,
        /// type TEXT, back, answer TEXT, wait SECONDS.
        /// </summary>
        public string Touch(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            string message = null;
            switch (verb)
            {
                case "tap":
                    message = Tap(argument);
                    break;
                case "type":
                    message = _phone.Run(() => Type(argument));
                    break;
                case "back":
                    message = _phone.Run(Back);
                    break;
                case "answer":
                    message = _phone.Run(() => Answer(argument));
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "":
                    break;
                default:
                    message = $"unknown touch '{verb}': tap TEXT|N, type TEXT, back, answer TEXT, wait SECONDS, quit";
                    break;
            }
            _phone.Settle();
            return (message == null ? "" : message + Environment.NewLine) + Render();
        }

        private string Tap(string target)
        {
            if (_phone.Run(() => _dialog) != null)
            {
                return "a dialog is open: answer it";
            }
            Touchable touchable;
            if (int.TryParse(target, out var number))
            {
                touchable = number >= 1 && number <= _touchables.Count ? _touchables[number - 1] : null;
            }
            else
            {
                Render();
                touchable = _touchables.FirstOrDefault(t => string.Equals(t.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase))
                    ?? _touchables.FirstOrDefault(t => t.Text != null && t.Text.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (touchable == null)
            {
                return $"nothing to tap: {target}";
            }
            _phone.Run(touchable.Touch);
            return null;
        }

        private string Type(string text)
        {
            if (_number != null && IsShown(_number.FindParentPage()))
            {
                return Spin(_number, text);
            }
            var entry = _entry;
            if (entry == null || !IsShown(entry.FindParentPage()))
            {
                entry = FirstEntry();
            }
            if (entry == null)
            {
                return "no entry to type into";
            }
            // The whole text is set in one change, so TextChanged fires once and Completed never,
            // where typing on Android changes the text key by key.
            entry.Text = text;
            return null;
        }

        private Entry FirstEntry()
        {
            var leaf = Shown().LastOrDefault() as ContentPage;
            return leaf == null ? null : Descendants(leaf.Content).OfType<Entry>().FirstOrDefault(e => e.IsVisible);
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            if (element == null)
            {
                yield break;
            }
            yield return element;
            foreach (var child in Children(element).SelectMany(Descendants))
            {
                yield return child;
            }
        }

        private string Back()
        {
            if (_dialog != null)
            {
                return Answer(null);
            }
            var root = Top();
            // Android finishes the activity when no page handles back; this stub only returns a
            // message, and the app and its pages stay as they are.
            if (root == null || !root.SendBackButtonPressed())
            {
                return "back was not handled: Android would leave the app";
            }
            return null;
        }

        private string Answer(string answer)
        {
            if (_dialog == null)
            {
                return "no dialog to answer";
            }
            var dialog = _dialog;
            _dialog = null;
            dialog.Answer(answer == null ? null : dialog.Buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase)) ?? answer);
            return null;
        }
    }

    internal static class ElementExtensions
    {
        public static Page FindParentPage(this Element element)
        {
            while (element != null && !(element is Page))
            {
                element = element.Parent;
            }
            return element as Page;
        }
    }
}
