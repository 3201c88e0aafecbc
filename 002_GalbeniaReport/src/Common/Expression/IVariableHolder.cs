// 表达式取变量值的容器即 005 的 Galbenia.Windows.Common.IVariableHolder(Exists, GetVariable)
global using IVariableHolder = Galbenia.Windows.Common.IVariableHolder;
