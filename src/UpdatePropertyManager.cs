/*
 * Turns an original model (src) and its edited copy (dest) into one ApiClient setter call.
 * SaveProperties skips pairs that are null or equal, and edited models with no timeline item. It
 * then picks a helper from the item's TimeLineItemType, and each helper picks the setter from the
 * runtime type of the edited model. The original model is cast to that same type without a check,
 * so a pair of differing concrete types throws InvalidCastException.
 */
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;

namespace MovieMaker.PropertyEditModule
{
    /// <summary>
    /// 更新属性管理类
    /// </summary>
    internal class UpdatePropertyManager
    {
        /// <summary>
        /// 保存属性
        /// </summary>
        /// <param name="srcPropertyModel">原始属性模型</param>
        /// <param name="destPropertyModel">修改属性模型</param>
        public void  SaveProperties(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            // Equals decides "unchanged": if the model type overrides Equals this is a value
            // comparison, otherwise only the same instance counts as unchanged.
            if (destPropertyModel == null|| srcPropertyModel==null||srcPropertyModel.Equals(destPropertyModel))
            {
                return;
            }
            // The item type comes from the edited model alone; the original model's timeline item
            // is not consulted.
            ITimeLineItem timeLineItem = destPropertyModel.TimeLineItem;
            if (timeLineItem == null)
            {
                return;
            }
            switch (timeLineItem.TimeLineItemType)
            {
                case TimeLineItemType.Media:
                    this.SetMediaProperty(srcPropertyModel,destPropertyModel);
                    break;
                case TimeLineItemType.Animation:
                    this.SetAnimationProperty(srcPropertyModel, destPropertyModel);
                    break;
                case TimeLineItemType.Music:
                    this.SetMusicProperty(srcPropertyModel, destPropertyModel);
                    break;
                case TimeLineItemType.Transition:
                    this.SetTransitionProperty(srcPropertyModel, destPropertyModel);
                    break;
                case TimeLineItemType.Text:
                    this.SetTextProperty(srcPropertyModel, destPropertyModel);
                    break;
                // Other item types produce no call at all.
                default:
                    break;
            }
        }
        /// <summary>
        /// 设置媒体属性
        /// </summary>
        /// <param name="srcPropertyModel"></param>
        /// <param name="destPropertyModel"></param>
        private void SetMediaProperty(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            #region 因为降低实现难度  所以未采用切换组件 只需获取最新数据
            //更新速度
            if (destPropertyModel is SpeedEditPropertiesModel)
            {
                // The checks run in order and each returns after its setter, so a model matching
                // several checks through inheritance reaches only the first matching setter.
                ApiClient.SetMediaSpeedAndReverse((SpeedEditPropertiesModel)srcPropertyModel, (SpeedEditPropertiesModel)destPropertyModel);
                return;
            }
            //更新旋转
            if (destPropertyModel is MedisRotationEditPropertiesModel)
            {
                ApiClient.SetMediaRotate((MedisRotationEditPropertiesModel)srcPropertyModel,(MedisRotationEditPropertiesModel)destPropertyModel);   
                return;
            }
            //更新基础属性
            if (destPropertyModel is MedisBasicEditPropertiesModel)
            {
                ApiClient.SetMediaProperty((MedisBasicEditPropertiesModel)srcPropertyModel,(MedisBasicEditPropertiesModel)destPropertyModel);
                return;
            }
            //音频属性
            if (destPropertyModel is AudioEditPropertiesModel)
            {
                // Audio is the last check; a media model matching none of the four types results
                // in no call.
                ApiClient.SetMediaPropertyOfAudio((AudioEditPropertiesModel)srcPropertyModel,(AudioEditPropertiesModel)destPropertyModel);
            }
            #endregion
        }
        /// <summary>
        /// 设置音乐属性
        /// </summary>
        /// <param name="srcPropertyModel"></param>
        /// <param name="destPropertyModel"></param>
        private void SetMusicProperty(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            #region 因为降低实现难度 所以未采用切换组件 只需获取最新数据
            //音频属性
            if (destPropertyModel is AudioEditPropertiesModel)
            {
                // Music items accept only audio models and use SetAudioProperty, not the
                // media-side SetMediaPropertyOfAudio.
                ApiClient.SetAudioProperty((AudioEditPropertiesModel)srcPropertyModel,(AudioEditPropertiesModel)destPropertyModel);
            }
            #endregion

        }
        /// <summary>
        /// 设置转场属性
        /// </summary>
        /// <param name="srcPropertyModel"></param>
        /// <param name="destPropertyModel"></param>
        private void SetTransitionProperty(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            if (destPropertyModel is TransitionPropertiesModel)
            {
                // Any model other than a transition model is ignored for transition items.
                ApiClient.SetTransitionProperty((TransitionPropertiesModel)srcPropertyModel,(TransitionPropertiesModel)destPropertyModel);
            }
        }
        /// <summary>
        /// 设置文字属性
        /// </summary>
        /// <param name="srcPropertyModel"></param>
        /// <param name="destPropertyModel"></param>
        private void SetTextProperty(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            if (destPropertyModel is TextEditPropertiesModel)
            {
                // Text items are updated only from text models; other model types are ignored.
                ApiClient.SetTextProperty((TextEditPropertiesModel)srcPropertyModel,(TextEditPropertiesModel)destPropertyModel);
            }
        }
        /// <summary>
        /// 设置动画属性
        /// </summary>
        /// <param name="srcPropertyModel"></param>
        /// <param name="destPropertyModel"></param>
        private void SetAnimationProperty(AbstractPropertiesModel srcPropertyModel, AbstractPropertiesModel destPropertyModel)
        {
            if (destPropertyModel is ResizeEditPropertiesModel)
            {
                // Animation items are updated only from resize models; any other model type is
                // ignored.
                ApiClient.SetAnimationProperty((ResizeEditPropertiesModel)srcPropertyModel,(ResizeEditPropertiesModel)destPropertyModel);
            }
        }
    }
}
