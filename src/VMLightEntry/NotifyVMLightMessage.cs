/*
 * Broadcasts a timeline clip property change to other modules through the MVVM Light default
 * Messenger. It sends the original and changed models together as a Tuple<AbstractPropertiesModel,
 * AbstractPropertiesModel> under the ClipPropertiesChange token, and receivers must register for
 * that exact type and token.
 */
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using System;

namespace MovieMaker.PropertyEditModule.VMLightEntry
{
    /// <summary>
    /// 发送给其它模块的类
    /// </summary>
    public class NotifyVMLightMessage
    {
        /// <summary>
        /// timeLine 片段属性发生变化
        /// </summary>
        /// <param name="in_stSrcModel"></param>
        /// <param name="in_stChangeModel"></param>
        static internal void ClipPropertiesChange(AbstractPropertiesModel in_stSrcModel, AbstractPropertiesModel in_stChangeModel)
        {
            Messenger.Default.Send(Tuple.Create(in_stSrcModel,in_stChangeModel), MessageTokenType.ClipPropertiesChange);
        }
    }
}
