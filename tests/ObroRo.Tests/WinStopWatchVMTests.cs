using System;
using System.Collections.Generic;
using ObroRo;
using Xunit;

namespace ObroRo.Tests
{
    public class WinStopWatchVMTests
    {
        private static string CountShown(WinStopWatchVM vm)
        {
            return vm.HourCountDisplay + ":" + vm.MinuteCountDisplay + ":" + vm.SecondCountDisplay;
        }

        private static string CountDownShown(WinStopWatchVM vm)
        {
            return vm.HourCountDownDisplay + ":" + vm.MinuteCountDownDisplay + ":" + vm.SecondCountDownDisplay;
        }

        private static void Tick(Action<object, EventArgs> tick, int times)
        {
            // Calls the tick handler directly, with no sender, so nothing waits on a real timer.
            for (int i = 0; i < times; i++) tick(null, EventArgs.Empty);
        }

        [Fact]
        public void Stopwatch_counts_up_with_carries_and_resets()
        {
            var vm = new WinStopWatchVM();
            // Setting the flag starts the timer.
            vm.IsCountingStarted = true;
            Assert.True(vm.CountTimer.IsEnabled);

            // 3661 ticks are one hour, one minute and one second.
            Tick(vm.CountTimer_Tick, 3600 + 60 + 1);
            Assert.Equal("01:01:01", CountShown(vm));

            vm.ResetCountCommand.Execute(null);
            Assert.Equal("00:00:00", CountShown(vm));
            Assert.False(vm.IsCountingStarted);
            Assert.False(vm.CountTimer.IsEnabled);
        }

        [Fact]
        public void Countdown_runs_to_zero_stops_sounds_and_reset_brings_back_the_time_set()
        {
            var vm = new WinStopWatchVM { HourCountDown = 1, MinuteCountDown = 0, SecondCountDown = 1 };
            vm.IsCountDowning = true;
            Assert.True(vm.CountDownTimer.IsEnabled);

            // 1:00:01 less 2 seconds borrows through the minutes: 00:59:59.
            Tick(vm.CountDownTimer_Tick, 2);
            Assert.Equal("00:59:59", CountDownShown(vm));
            Assert.True(vm.IsCountDowning);

            // The remaining 3599 seconds reach zero, which stops the timer and plays the end
            // sound.
            Tick(vm.CountDownTimer_Tick, 3599);
            Assert.Equal("00:00:00", CountDownShown(vm));
            Assert.False(vm.IsCountDowning);
            Assert.False(vm.CountDownTimer.IsEnabled);
            Assert.True(vm.IsPlayingSound);

            vm.ResetCountDownCommand.Execute(null);
            // Reset brings back the time set, not zero.
            Assert.Equal("01:00:01", CountDownShown(vm));
            Assert.False(vm.IsPlayingSound);
        }

        [Fact]
        public void Reset_brings_back_the_time_typed_after_a_countdown_ran_out()
        {
            var vm = new WinStopWatchVM { SecondCountDown = 2, IsPlayEndSound = false };
            vm.IsCountDowning = true;
            Tick(vm.CountDownTimer_Tick, 2);
            Assert.False(vm.IsCountDowning);

            // Typed after the first run ran out, with the seconds left at 0.
            vm.MinuteCountDown = 5;
            vm.IsCountDowning = true;
            Tick(vm.CountDownTimer_Tick, 10);
            vm.IsCountDowning = false;
            vm.IsCountDowning = true;
            // Paused and resumed, with 4:49 left.
            Tick(vm.CountDownTimer_Tick, 1);

            vm.ResetCountDownCommand.Execute(null);
            // Reset gives the 5 minutes typed, not the earlier 2 seconds or the 4:49 left.
            Assert.Equal("00:05:00", CountDownShown(vm));
        }

        [Fact]
        public void Countdown_at_zero_does_not_start_and_ends_silently_without_the_end_sound()
        {
            var vm = new WinStopWatchVM();
            vm.IsCountDowning = true;
            // With nothing to count down, it does not start.
            Assert.False(vm.IsCountDowning);
            Assert.False(vm.CountDownTimer.IsEnabled);

            vm.SecondCountDown = 1;
            vm.IsPlayEndSound = false;
            vm.IsCountDowning = true;
            Tick(vm.CountDownTimer_Tick, 1);
            Assert.False(vm.IsCountDowning);
            Assert.False(vm.IsPlayingSound);
        }

        [Fact]
        public void Typed_digits_keep_two_digit_fields_in_range()
        {
            var vm = new WinStopWatchVM();
            // setKey appends the typed digit to the ones digit shown: "07" and 8 gives 78.
            vm.MinuteCountDown = 7;
            Assert.Equal("07", vm.MinuteCountDownDisplay);
            vm.MinuteCountDown = Convert.ToInt32(vm.MinuteCountDownDisplay.Substring(1, 1) + 8);
            // Out of range, 78 minutes shows "08", only the typed digit.
            Assert.Equal("08", vm.MinuteCountDownDisplay);

            vm.SecondCountDown = 59;
            Assert.Equal("59", vm.SecondCountDownDisplay);
            vm.SecondCountDown = 95;
            // 95 seconds likewise shows "05".
            Assert.Equal("05", vm.SecondCountDownDisplay);

            vm.HourCountDown = 99;
            // Hours have no 59 limit.
            Assert.Equal("99", vm.HourCountDownDisplay);
        }

        [Fact]
        public void Idle_seconds_shrink_a_running_count_to_simple_mode()
        {
            var vm = new WinStopWatchVM();
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // With nothing running, idle ticks never shrink the window.
            Tick(vm.mouseOrKeyboardOpTimer_Tick, 10);
            Assert.False(vm.IsSimpleMode);

            vm.SecondCountDown = 30;
            vm.IsCountDowning = true;
            // Restarts the idle count so the ticks below count from zero.
            vm.checkCount = 0;
            Tick(vm.mouseOrKeyboardOpTimer_Tick, 4);
            Assert.False(vm.IsSimpleMode);
            // The fifth idle tick switches to simple mode.
            Tick(vm.mouseOrKeyboardOpTimer_Tick, 1);
            Assert.True(vm.IsSimpleMode);
            // Only the running countdown's simple mode is on.
            Assert.True(vm.IsCountdownSimpleMode);
            Assert.False(vm.IsCountSimpleMode);
            Assert.Contains("IsSimpleMode", changed);
        }
    }
}
