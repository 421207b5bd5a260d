/*
 * Two WPF controls for recording. One is a pulsing border whose visibility stands for its active
 * state. The other is a panel of start and end checkboxes with HH:mm text boxes, which it turns
 * into DateTimes on today and raises Changed when a box is ticked or cleared. Editing the text
 * raises no event, so readers query the times when they need them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace belreren.Controls
{
    public class RecordingPulse : Border
    {
        public RecordingPulse()
        {
            IsActive = false;
            // Opacity animates from 1.0 to 0.2 over 0.8 seconds and back, repeating forever,
            // whether or not the pulse is visible.
            BeginAnimation(OpacityProperty, new DoubleAnimation(1.0, 0.2, TimeSpan.FromSeconds(0.8)) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever });
        }

        public bool IsActive
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }

    public class RecSchedule : StackPanel
    {
        private readonly CheckBox _start = new CheckBox { Content = "Start at" };

        private readonly TextBox _startTime = new TextBox { Text = DateTime.Now.ToString("HH:mm") };

        private readonly CheckBox _end = new CheckBox { Content = "End at" };

        private readonly TextBox _endTime = new TextBox { Text = DateTime.Now.AddHours(1.0).ToString("HH:mm") };

        public RecSchedule()
        {
            foreach (UIElement child in new UIElement[] { _start, _startTime, _end, _endTime })
            {
                Children.Add(child);
            }
            foreach (CheckBox box in new[] { _start, _end })
            {
                box.Checked += OnChanged;
                box.Unchecked += OnChanged;
            }
        }

        public event EventHandler Changed;

        public bool IsStart => _start.IsChecked == true;

        public bool IsEnd => _end.IsChecked == true;

        public DateTime StartTime => At(_startTime);

        public DateTime EndTime
        {
            get
            {
                DateTime end = At(_endTime);
                // An end that is not after the start is taken as tomorrow: start 23:00 and end
                // 01:00 give 01:00 the next day, and equal times give a full day.
                return end > StartTime ? end : end.AddDays(1.0);
            }
        }

        private static DateTime At(TextBox box)
        {
            // A failed parse leaves time at zero, so unreadable text gives midnight today.
            TimeSpan.TryParse(box.Text, out TimeSpan time);
            return DateTime.Today + time;
        }

        private void OnChanged(object sender, RoutedEventArgs e)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
