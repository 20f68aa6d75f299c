// Stand-in for the ExcelAsset attribute of the Excel importer (an editor tool that fills a ScriptableObject from a
// workbook). It marks the class and does nothing; here the rows come from JSON in Resources. Written for this
// project; not the importer's code.
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ExcelAssetAttribute : Attribute { }
