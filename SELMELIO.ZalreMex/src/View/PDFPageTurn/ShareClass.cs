/*
 * Builds storyboards that slide an element along X by animating the X of the first
 * TranslateTransform in its RenderTransform group. CeaterAnimation_Xmove can first hold the
 * element at formX for waitTime ms, then moves it after that same delay. moveAnimationX builds
 * each of these steps as a two-keyframe animation. UnDoubleValueCheck separately tests for a
 * non-negative double.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SELMELIO.ZalreMex.View.PDFPageTurn
{
    public class ShareClass
    {
        /// <summary>
        /// Returns true only for a boxed double that is not below zero. An int or any other type
        /// gives false, and null throws at GetType.
        /// </summary>
        internal static bool UnDoubleValueCheck(object value)
        {
            if (value.GetType() == typeof(double))
            {
                if ((double)value < 0) { return false; }
                else { return true; }
            }
            else { return false; }
        }

        /// <summary>
        /// X轴移动动画助手方法
        /// </summary>
        /// <param name="element">控件</param>
        /// <param name="formX">起始坐标</param>
        /// <param name="toX">结束坐标</param>
        /// <param name="animationTime">动画所需要的执行时间</param>
        /// <param name="waitTime">在开始移动之前的等待时间</param>
        /// <returns>返回storyboard</returns>
        internal static Storyboard CeaterAnimation_Xmove(DependencyObject element, double formX, double toX, double animationTime, double waitTime)
        {

            Storyboard sb = new Storyboard();

            // With waitTime 200 and animationTime 500, the hold keeps X at formX from 0 to 200 ms.
            // The move then starts at 200 ms and reaches toX at 700 ms.
            if (waitTime > 0)
            {
                DoubleAnimationUsingKeyFrames waitAnim = moveAnimationX(element, formX, formX, waitTime);
                sb.Children.Add(waitAnim);
            }

            // A time of zero still adds an instant jump to toX. A negative time adds no move,
            // leaving only the hold or an empty storyboard.
            if (animationTime >= 0)
            {
                DoubleAnimationUsingKeyFrames moveAnim = moveAnimationX(element, formX, toX, animationTime);
                if (waitTime > 0) { moveAnim.BeginTime = TimeSpan.FromMilliseconds(waitTime); }
                sb.Children.Add(moveAnim);
            }
            return sb;

        }

        /// <summary>
        /// X坐标的移动的动画，被CeaterAnimation_Xmove方法调用
        /// </summary>
        /// <param name="element"></param>
        /// <param name="formX"></param>
        /// <param name="toX"></param>
        /// <param name="moveAnimationTime"></param>
        /// <returns></returns>
        static DoubleAnimationUsingKeyFrames moveAnimationX(DependencyObject element, double formX, double toX, double moveAnimationTime)
        {

            DoubleAnimationUsingKeyFrames anim = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(anim, element);
            DependencyProperty[] ps = new DependencyProperty[] {

                UIElement.RenderTransformProperty ,
                TransformGroup.ChildrenProperty ,
                TranslateTransform.XProperty,
            };
            // The path resolves to RenderTransform.Children[0].X, so the element needs a
            // TransformGroup whose first child is a TranslateTransform.
            Storyboard.SetTargetProperty(anim, new PropertyPath("(0).(1)[0].(2)", ps));
            anim.KeyFrames.Add(new EasingDoubleKeyFrame(formX, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 0))));//岔开时间
            anim.KeyFrames.Add(new EasingDoubleKeyFrame(toX, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(moveAnimationTime))));//到达时间
            return anim;

        }

    }

}
