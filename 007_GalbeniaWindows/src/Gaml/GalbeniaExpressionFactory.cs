/*
 * Creates placeholder expressions by wrapping the inner text in ExpressionBase and then
 * GalbeniaExpression, turning any construction failure into a GamlException that carries the
 * offending text and keeps the original error as its inner exception.
 */
using System;
using Galbenia.Collections;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Browser;

namespace Galbenia.Windows.Gaml
{
    internal class GalbeniaExpressionFactory : IExpressionFactory
    {
        /// <summary>
        /// 一般指定类型的 Gaml 文件使用的表达式工厂
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public IExpression CreateExpression(string text)
        {
            GalbeniaExpression galbeniaExpression = null;
            try
            {
                galbeniaExpression = new GalbeniaExpression(new ExpressionBase(text));
            }
            catch (Exception e)
            {
                throw new GamlException("无法创建表达式: " + text, e);
            }
            return galbeniaExpression;
        }
    }
}
