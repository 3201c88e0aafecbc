// 打印服务(打印控件 GalbeniaBase.BaseService 的 ReportService)的封装即 001 的
// Galbenia.BaseOcx.Common.ReportService / IReportService，本程序以 ReportService、IReportService 称之
global using ReportService = Galbenia.BaseOcx.Common.ReportService;
global using IReportService = Galbenia.BaseOcx.Common.IReportService;
