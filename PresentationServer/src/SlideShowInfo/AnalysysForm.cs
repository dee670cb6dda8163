/*
 * Turns a PowerPoint file into a folder of images plus an XML description of them.
 * AnalyzePresentation drives PowerPoint through interop: it exports and hides each animated shape,
 * records text shapes whose click leads to another slide, and groups each slide's effects into
 * click steps. It then saves the slides as JPGs, moving the progress bar from 0 to 50.
 * ConvertPocketFormat must follow on the same instance, since it reads the folder path, export
 * sizes and tables that the analysis left in fields. It shrinks and rotates the images, stores
 * their file lengths and writes the DataSet with its schema as XML, ending the bar at 100.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Interop.PowerPoint;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Office.Core;
using System.Collections;
using Sollevo;

namespace SlideShowInfo
{
    /// <summary>
    /// ds is created once with the instance, and each AnalyzePresentation call adds its tables to
    /// it; the fields below carry that call's results into ConvertPocketFormat.
    /// </summary>
    class AnalysysForm
    {
        /// <summary>
        /// The progress-bar share of AnalyzePresentation; ConvertPocketFormat starts at this value
        /// and adds two quarters of 25 each.
        /// </summary>
        const int Percent = 50;
        string strFilePath;
        /// <summary>
        /// Holds the export Size of each animated shape in Anim number order, so
        /// ConvertPocketFormat can scale AnimN with entry N-1.
        /// </summary>
        ArrayList arrlist = new ArrayList();
        /// <summary>
        /// Collects the Exit flags of with-previous and after-previous effects since the last page
        /// click, and is cleared on each click.
        /// </summary>
        ArrayList arrAfter = new ArrayList();
        /// <summary>
        /// Shared by every NewID call.
        /// </summary>
        System.Random rand = new System.Random();

        /// <summary>
        /// A random ID from 10 below max that the table's unique ID column does not hold yet; one
        /// already taken is drawn again.
        /// </summary>
        private int NewID(DataTable table, int max)
        {
            int id;
            do
                id = rand.Next(10, max);
            while (table.Select("ID = " + id).Length > 0);
            return id;
        }
        /// <summary>
        /// Number of with-previous and after-previous effects since the last page click; reset to 0
        /// when a click starts a new step.
        /// </summary>
        int countAfter;
        int stepOfSlide = 0;
        /// <summary>
        /// ID of the Steps row for the step being built; StepsAnimationElement rows whose Steps
        /// value equals it are replaced each time the Temp snapshot is flushed.
        /// </summary>
        int stepID = 0;
        string name;
        FileInfo fileInfo;
        //data tables for future xml file.
        private DataTable tableTAnimationElement;
        /// <summary>
        /// Kept as a field because ConvertPocketFormat adds its single row once the image counts
        /// are known.
        /// </summary>
        private DataTable tablePresentationInfo;
        /// <summary>
        /// Used only to move the progress bar.
        /// </summary>
        PresentationServer.mainForm main;

        /// <summary>
        /// Receives every table except the Temp one, so only those reach the XML file.
        /// </summary>
        private DataSet ds = new DataSet();
        /// <summary>
        /// Filled from the file's last write time and written to the DatePPTCreated column.
        /// </summary>
        DateTime pptCreated;
        /// <summary>
        /// Reset and counted up in ConvertPocketFormat, one per converted animation image.
        /// </summary>
        int countAnimsFiles;
        /// <summary>
        /// The slide count from AnalyzePresentation, written later to CountSlides.
        /// </summary>
        int countSlidesFiles;

        internal AnalysysForm(PresentationServer.mainForm main)
        {
            this.main = main;
        }

        /// <summary>
        /// Returns the slide count, or 0 if an exception occurs before the count is read. The
        /// whole-slide size's Width is used to mirror positions, because every element's axes are
        /// swapped to match the images that ConvertPocketFormat rotates by 270 degrees. Example:
        /// with size.Width 320, a shape at Left 225 and Width 90 points gives Top 320 - (100 + 40)
        /// = 180 and Height 40.
        /// </summary>
        internal int AnalyzePresentation(string selectedFileName, string Name, Size size)
        {
            // Declared as null outside the try so that finally can tell what was created before a
            // failure.
            _Presentation presentation = null;
            Microsoft.Office.Interop.PowerPoint.Application PowerPoint = null;
            Microsoft.Office.Interop.PowerPoint.Shape shape = null;
            ActionSetting actionSetting = null;
            int count = 0;

            try
            {
                // Starts a PowerPoint instance, which finally quits even when the analysis fails.
                PowerPoint = new ApplicationClass();
                
                // Opens the file read-only and without a window; the later edits (names,
                // visibility, rotation) only affect this session and the images it saves.
                presentation = (_Presentation)PowerPoint.Presentations.Open(@selectedFileName + "\\" + Name, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                // The last write time, not the creation time, despite the field's name.
                pptCreated=System.IO.File.GetLastWriteTime(@selectedFileName + "\\" + Name);
                
                // The name without its extension: "apt.ppt" becomes "apt", as mainForm looks for it.
                name = System.IO.Path.GetFileNameWithoutExtension(Name);
                // Creates the folder that receives both the AnimN.wmf exports and the slide JPGs;
                // an existing folder is left as it is.
                System.IO.Directory.CreateDirectory(selectedFileName + "\\" + name);
                
                //Init data tables
                DataTable tableTSlides = new DataTable("Slides");
                // One row per slide; StepOfSlide is the number of the last step reached on that
                // slide.
                tableTSlides.Columns.Add("SlideIndex", System.Type.GetType("System.Int32"));
                tableTSlides.Columns.Add("CountShapes", System.Type.GetType("System.Int32"));
                tableTSlides.Columns.Add("StepOfSlide", System.Type.GetType("System.Int32"));

                // One row per non-animated text shape whose click goes to another slide, with the
                // target slide and swapped, scaled bounds.
                DataTable tableTTextBox = new DataTable("TextBox");
                tableTTextBox.Columns.Add("Slide", System.Type.GetType("System.Int32"));
                tableTTextBox.Columns.Add("Text", System.Type.GetType("System.String"));
                tableTTextBox.Columns.Add("GoToSlide", System.Type.GetType("System.Int32"));
                tableTTextBox.Columns.Add("Top", System.Type.GetType("System.Double"));
                tableTTextBox.Columns.Add("Height", System.Type.GetType("System.Double"));
                tableTTextBox.Columns.Add("Width", System.Type.GetType("System.Double"));
                tableTTextBox.Columns.Add("Left", System.Type.GetType("System.Double"));
                tableTTextBox.Columns.Add("Orientation", System.Type.GetType("System.Int32"));




                // IDs come from NewID, and Unique makes a duplicate Add throw; this ID is also
                // written into the shape's Name.
                tableTAnimationElement = new DataTable("AnimationElement");
                tableTAnimationElement.Columns.Add("ID", System.Type.GetType("System.Int32"));
                tableTAnimationElement.Columns["ID"].Unique = true;
                tableTAnimationElement.Columns["ID"].AutoIncrementSeed = 2;
                tableTAnimationElement.Columns.Add("GoToSlide", System.Type.GetType("System.Int32"));
                tableTAnimationElement.Columns.Add("Top", System.Type.GetType("System.Double"));
                tableTAnimationElement.Columns.Add("Height", System.Type.GetType("System.Double"));
                tableTAnimationElement.Columns.Add("Width", System.Type.GetType("System.Double"));
                tableTAnimationElement.Columns.Add("Left", System.Type.GetType("System.Double"));
                tableTAnimationElement.Columns.Add("ImageName", System.Type.GetType("System.String"));
                tableTAnimationElement.Columns.Add("FileLenght", System.Type.GetType("System.Int32"));

                // For each step, the animation elements visible in it; this is filled by copying
                // the Temp snapshot.
                DataTable tableTStepsAnimationElement = new DataTable("StepsAnimationElement");
                tableTStepsAnimationElement.Columns.Add("Steps", System.Type.GetType("System.Int32"));
                tableTStepsAnimationElement.Columns.Add("AnimationElement", System.Type.GetType("System.Int32"));
                tableTStepsAnimationElement.Columns.Add("Count", System.Type.GetType("System.Int32"));

                // The working set of visible elements on the current slide. Its key on
                // AnimationElement lets exit effects find a row by the shape's Name and makes
                // adding the same element twice throw.
                DataTable tableTStepsAnimationElementTemp = new DataTable("StepsAnimationElementTemp");
                tableTStepsAnimationElementTemp.Columns.Add("Steps", System.Type.GetType("System.Int32"));
                tableTStepsAnimationElementTemp.Columns.Add("AnimationElement", System.Type.GetType("System.Int32"));
                tableTStepsAnimationElementTemp.Columns.Add("Count", System.Type.GetType("System.Int32"));
                tableTStepsAnimationElementTemp.PrimaryKey = new DataColumn[] { tableTStepsAnimationElementTemp.Columns["AnimationElement"] };

                // One row per click step: a random ID, the slide and the step number within the
                // slide.
                DataTable tableTSteps = new DataTable("Steps");
                tableTSteps.Columns.Add("ID", System.Type.GetType("System.Int32"));
                tableTSteps.Columns["ID"].Unique = true;
                tableTSteps.Columns["ID"].AutoIncrementSeed = 7;
                tableTSteps.Columns.Add("Slide", System.Type.GetType("System.Int32"));
                tableTSteps.Columns.Add("Step", System.Type.GetType("System.Int32"));


                // Filled only in ConvertPocketFormat.
                tablePresentationInfo = new DataTable("Presentation info");
                tablePresentationInfo.Columns.Add("Date", typeof(DateTime));
                tablePresentationInfo.Columns.Add("CountSlides", typeof(int));
                tablePresentationInfo.Columns.Add("CountAnims", typeof(int));
                tablePresentationInfo.Columns.Add("DatePPTCreated", typeof(DateTime));

                //initialize DataSet structure.
                ds.Tables.Add(tableTSlides);
                // The Temp table is deliberately left out, so it is not serialized.
                ds.Tables.AddRange(new DataTable[] { tableTTextBox, tableTAnimationElement, tableTStepsAnimationElement, tableTSteps, tablePresentationInfo });

                // Link target of the current text shape, where 0 means no link; it is reset to 0
                // after each TextBox row it produces.
                int GoToSlide = 0;
                // Display text taken from a hyperlink's sub-address, used when the shape itself
                // holds no text.
                string text = "";
                // Runs across all slides, so animation files are numbered Anim1, Anim2, … in shape
                // order through the whole presentation.
                int animationkey = 0;
                arrlist = new ArrayList();


                double j = 0;// uds for the ProgressBar
                count = presentation.Slides.Count;
                countSlidesFiles = count;
                // Example: 4 slides give 12.5 per slide, so the bar stands at 50 after the last
                // slide.
                double step = (double)Percent / (double)presentation.Slides.Count;
                // PowerPoint collections are 1-based, hence the loop runs from 1 to Count
                // inclusive.
                for (int i = 1; i <= presentation.Slides.Count; i++)
                {
                   j = j + step;
                   main.UpdateProgressBar(j);
                    for (int shapeIndex = 1; shapeIndex <= presentation.Slides[i].Shapes.Count; shapeIndex++)
                    {
                        bool IsAnimation = false;
                        shape = presentation.Slides[i].Shapes[shapeIndex];
                        // Any Animate value other than msoFalse counts as animated.
                        if (shape.AnimationSettings.Animate != MsoTriState.msoFalse)
                        {
                            IsAnimation = true;
                            animationkey++;

                            string fileName = selectedFileName + "\\" + name + "\\Anim" + animationkey.ToString() + ".wmf";
                            
                            // Points are divided by 2.25 for the output pixel size; a shape 450
                            // wide and 225 high is exported at 200 by 100.
                            shape.Export(fileName, PpShapeFormat.ppShapeFormatWMF, Convert.ToInt32(shape.Width / 2.25), Convert.ToInt32(shape.Height / 2.25), PpExportMode.ppRelativeToSlide);

                            // The same size is stored so that ConvertPocketFormat scales the image
                            // back to it.
                            arrlist.Add(new Size(Convert.ToInt32(shape.Width / 2.25), Convert.ToInt32(shape.Height / 2.25)));
                            // The random key becomes the shape's Name so timeline effects can be
                            // matched back to this row.
                            int keyAnimationElement = NewID(tableTAnimationElement, 10000); 
                            shape.Name = keyAnimationElement.ToString();
                            // The columns get swapped values: Top is mirrored from Left, Height
                            // gets the scaled width, Width gets the scaled height, and Left gets
                            // the scaled top.
                            tableTAnimationElement.Rows.Add(new object[] {keyAnimationElement,		//ID  
                                                                        GoToSlide,		             	//GoToSlide
                                                                        size.Width - ((shape.Left / 2.25) + (shape.Width/2.25)),				//Top  
                                                                        shape.Width/2.25,			//Height
                                                                        shape.Height/2.25,			//Width
                                                                        shape.Top/2.25,				//Left
                                                                        "Anim" + animationkey.ToString(),	//ImageName
                                                                        0,	//FileLenght
                                                                        });
                            // Hidden so the slide JPGs saved at the end do not show the shape; it
                            // is drawn from its own Anim image instead.
                            shape.Visible = MsoTriState.msoFalse;
                        }
                        // Only shapes with a text frame are checked for a click action, and only
                        // non-animated ones can yield a TextBox row.
                        if (shape.HasTextFrame == MsoTriState.msoTrue)
                        {
                            actionSetting = shape.ActionSettings[PpMouseActivation.ppMouseClick];

                            switch (actionSetting.Action)
                            {
                                case PpActionType.ppActionFirstSlide:
                                    {
                                        GoToSlide = 1;
                                        break;
                                    }
                                case PpActionType.ppActionNextSlide:
                                    {
                                        GoToSlide = i + 1;
                                        break;
                                    }
                                case PpActionType.ppActionPreviousSlide:
                                    {
                                        // i starts at 1, so on slide 1 this gives 0, which means
                                        // no link and no TextBox row.
                                        if (i > 0) GoToSlide = i - 1;
                                        break;
                                    }
                                case PpActionType.ppActionHyperlink:
                                    {
                                        // The sub-address is split at its first two commas.
                                        // Example: "256,3,Title" gives str1 "3,Title", text
                                        // "Title" and GoToSlide 3. With fewer than two commas,
                                        // Remove gets index -1 and throws, which ends the analysis
                                        // in the outer catch.
                                        string str = actionSetting.Hyperlink.SubAddress;
                                        // A web address has an empty sub-address and no slide.
                                        if (str != null && str.Length > 0)
                                        {
                                            string str1;
                                            int indexOf = str.IndexOf(",", 0, str.Length);
                                            str1 = str.Remove(0, indexOf + 1);
                                            indexOf = str1.IndexOf(",", 0, str1.Length);
                                            text = str1.Remove(0, indexOf + 1);
                                            string SlideIndStr = str1.Remove(indexOf, str1.Length - indexOf);
                                            GoToSlide = Convert.ToInt32(SlideIndStr);
                                        }
                                        break;
                                    }
                            }//switch

                            // Animated shapes keep GoToSlide unchanged here, so its value can
                            // carry on to later shapes.
                            if (IsAnimation == false)
                            {
                                // A shape with its own text stores that text; otherwise the text
                                // parsed from the hyperlink is used.
                                if (shape.TextFrame.HasText == MsoTriState.msoTrue)
                                {
                                    if (GoToSlide != 0)
                                    {
                                        tableTTextBox.Rows.Add(new object[] {i,																		//SlideIndex 
                                                                        shape.TextFrame.TextRange.Text,												//text
                                                                        GoToSlide,																	//GoToSlide 
                                                                        size.Width - ((shape.Left / 2.25) + (shape.Width/2.25)),							//Top 
                                                                        shape.Width/2.25,															//Height 
                                                                        shape.Height/2.25,															//Width 
                                                                        shape.Top/2.25,																//Left
                                                                        (int)shape.Rotation});														//Orientation
                                        GoToSlide = 0;
                                        // The Orientation stored above is the rotation before this
                                        // increment; the incremented value is what the saved slide
                                        // image renders.
                                        shape.Rotation = shape.Rotation + 1;
                                    }
                                }
                                else
                                {
                                    if (GoToSlide != 0)
                                    {
                                        tableTTextBox.Rows.Add(new object[] {i,																//SlideIndex 
                                                                        text,													//text
                                                                        GoToSlide,												//GoToSlide 
                                                                        size.Width - ((shape.Left / 2.25) + (shape.Width/2.25)),		//Top 
                                                                        shape.Width/2.25,										//Height 
                                                                        shape.Height/2.25,										//Width 
                                                                        shape.Top/2.25,		                                        //Left
                                                                        (int)shape.Rotation});									//Orientation
                                        GoToSlide = 0;
                                    }
                                }//else
                                // Cleared so one hyperlink's text does not reach the next text
                                // shape.
                                text = "";
                            }
                        }
                    }

                    //Init id step
                    stepID = NewID(tableTSteps, 1000);
                    // stepOfSlide counts steps within one slide starting at 1, and ends as the
                    // StepOfSlide value.
                    stepOfSlide = 1;
                    ArrayList groupAnimationElement = new ArrayList();
                    //Init AnimationElement from step id
                    int countStepsAnimationElement = 1;
                    // Visible elements are tracked per slide; nothing carries over from the
                    // previous slide.
                    tableTStepsAnimationElementTemp.Clear();
                    // Example: two click effects bringing in A and then B. The first click flushes
                    // an empty set, adds step 2 and puts A in Temp. The second click writes A
                    // under step 2, adds step 3 and re-tags A with it before adding B. The final
                    // flush writes A and B under step 3, and StepOfSlide ends as 3.
                    for (int o = 1; o <= presentation.Slides[i].TimeLine.MainSequence.Count; o++)
                    {
                        Microsoft.Office.Interop.PowerPoint.Timing timing = presentation.Slides[i].TimeLine.MainSequence[o].Timing;
                        // The shape's Name was set to its AnimationElement ID above, so int.Parse
                        // recovers the ID; for any other shape Parse throws and the inner catch
                        // skips the effect.
                        Microsoft.Office.Interop.PowerPoint.Shape effectShape = (Microsoft.Office.Interop.PowerPoint.Shape)presentation.Slides[i].TimeLine.MainSequence[o].Shape;
                        MsoTriState isExit = presentation.Slides[i].TimeLine.MainSequence[o].Exit;
                        // When the slide's first effect does not wait for a click, step 1 gets a
                        // Steps row so its elements have a parent step.
                        if (o == 1 && timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerOnPageClick)
                        {
                            tableTSteps.Rows.Add(stepID, i, stepOfSlide);
                        }



                        // A failing effect is skipped silently and the loop goes on with the next
                        // one.
                        try
                        {
                            switch (timing.TriggerType)
                            {
                                case MsoAnimTriggerType.msoAnimTriggerOnPageClick:
                                    {
                                        // Matching rows are gathered first, because removing rows
                                        // from a collection while enumerating it throws.
                                        DataRow[] rows1 = new DataRow[100];
                                        int count1 = 0;
                                        foreach (DataRow row in tableTStepsAnimationElement.Rows)
                                        {
                                            // Steps values and stepID are compared as strings.
                                            if (row[0].ToString() == stepID.ToString())
                                            {
                                                rows1[count1] = row;
                                                count1++;
                                            }
                                        }
                                        for (int ind = 0; ind < count1; ind++)
                                        {
                                            tableTStepsAnimationElement.Rows.Remove(rows1[ind]);
                                        }
                                        // Writes the snapshot of the step that this click ends.
                                        foreach (DataRow row in tableTStepsAnimationElementTemp.Rows)
                                        {
                                            tableTStepsAnimationElement.Rows.Add(new object[] { row[0],     //Step
                                                                    row[1],  //AnimationElement    
                                                                    row[2]    //Count
                                                                    });
                                        }

                                        // The counters of non-click effects restart with each new
                                        // step.
                                        countAfter = 0;

                                        arrAfter.Clear();
                                        // The new step ID is random in 10 to 9999.
                                        stepID = NewID(tableTSteps, 10000);
                                        stepOfSlide = stepOfSlide + 1;
                                        tableTSteps.Rows.Add(stepID, i, stepOfSlide);


                                        //добавление новых элементов в список уже имеющихся
                                        //Add last steps
                                        foreach (DataRow row in tableTStepsAnimationElementTemp.Rows)
                                        {
                                            // Elements visible before the click stay visible in
                                            // the new step, so the existing rows are re-tagged
                                            // with the new stepID.
                                            row[0] = stepID;
                                        }
                                        if (isExit == MsoTriState.msoTrue)
                                        {
                                            // An exit removes the element from the snapshot; Find
                                            // looks it up by the shape's Name, which holds its ID.
                                            DataRow row = tableTStepsAnimationElementTemp.Rows.Find(effectShape.Name);
                                            tableTStepsAnimationElementTemp.Rows.Remove(row);
                                        }
                                        else
                                        {
                                            // An element already in the snapshot makes this Add
                                            // throw on the primary key, and the effect is then
                                            // skipped.
                                            tableTStepsAnimationElementTemp.Rows.Add(stepID, int.Parse(effectShape.Name), countStepsAnimationElement);
                                            countStepsAnimationElement++;
                                        }

                                        break;
                                    }
                                // With-previous effects change the current step's snapshot without
                                // starting a new step.
                                case MsoAnimTriggerType.msoAnimTriggerWithPrevious:
                                    {
                                        if (isExit == MsoTriState.msoTrue)
                                        {
                                            DataRow row = tableTStepsAnimationElementTemp.Rows.Find(effectShape.Name);
                                            tableTStepsAnimationElementTemp.Rows.Remove(row);
                                        }
                                        else
                                        {
                                            tableTStepsAnimationElementTemp.Rows.Add(stepID, int.Parse(effectShape.Name), countStepsAnimationElement);
                                            countStepsAnimationElement++;
                                        }
                                        arrAfter.Add(isExit);
                                        countAfter = countAfter + 1;
                                        break;
                                    }
                                // After-previous effects are handled exactly like with-previous
                                // ones.
                                case MsoAnimTriggerType.msoAnimTriggerAfterPrevious:
                                    {
                                        if (isExit == MsoTriState.msoTrue)
                                        {
                                            DataRow row = tableTStepsAnimationElementTemp.Rows.Find(effectShape.Name);
                                            tableTStepsAnimationElementTemp.Rows.Remove(row);
                                        }
                                        else
                                        {
                                            tableTStepsAnimationElementTemp.Rows.Add(stepID, int.Parse(effectShape.Name), countStepsAnimationElement);
                                            countStepsAnimationElement++;
                                        }

                                        arrAfter.Add(isExit);
                                        countAfter = countAfter + 1;
                                        break;
                                    }



                            }//switch timing.TriggerType
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }//for o

                    // Flushes the final step's Temp snapshot, whatever effect the slide ended on;
                    // a page click flushes only the step before it.
                    if (tableTStepsAnimationElementTemp.Rows.Count > 0)
                    {
                        // A slide without any effects leaves Temp empty and writes nothing here.
                        DataRow[] rows1 = new DataRow[100];
                        int count1 = 0;
                        foreach (DataRow row in tableTStepsAnimationElement.Rows)
                        {
                            if (row[0].ToString() == stepID.ToString())
                            {
                                rows1[count1] = row;
                                count1++;
                            }
                        }
                        for (int ind = 0; ind < count1; ind++)
                        {
                            tableTStepsAnimationElement.Rows.Remove(rows1[ind]);
                        }
                        foreach (DataRow row in tableTStepsAnimationElementTemp.Rows)
                        {
                            tableTStepsAnimationElement.Rows.Add(new object[] { row[0],     //Step
                                                                    row[1],  //AnimationElement    
                                                                    row[2]    //Count
                                                                    });
                        }

                    }

                    // StepOfSlide is 1 when the slide has no click effects, and otherwise the
                    // number of the last click step.
                    tableTSlides.Rows.Add(new object[] {presentation.Slides[i].SlideNumber,			//SlideIndex 
                                                    presentation.Slides[i].Shapes.Count,    	//CountShapes
                                                    stepOfSlide}); 									//StepOfSlide 
                }//for i


                //Relationships
                int r = 0;
                // Overwrites the per-slide counters with a running number, 1 to n, across the
                // whole table.
                foreach (DataRow row in tableTStepsAnimationElement.Rows)
                {
                    r = r + 1;
                    row[2] = r;
                }

                // Each Relations.Add also creates a unique constraint on the parent column and a
                // foreign key on the child, so a child value without a parent row throws here and
                // lands in the outer catch.
                ds.Relations.Add("Slides TextBox", ds.Tables["Slides"].Columns["SlideIndex"], ds.Tables["TextBox"].Columns["Slide"]);
                ds.Relations.Add("AnimationElementSteps", ds.Tables["AnimationElement"].Columns["ID"], ds.Tables["StepsAnimationElement"].Columns["AnimationElement"]);
                ds.Relations.Add("StepsAnimationElement", ds.Tables["Steps"].Columns["ID"], ds.Tables["StepsAnimationElement"].Columns["Steps"]);
                ds.Relations.Add("SlidesSteps", ds.Tables["Slides"].Columns["SlideIndex"], ds.Tables["Steps"].Columns["Slide"]);


                // Saving in JPG format writes one image per slide into the folder named after the
                // presentation, next to the Anim files.
                presentation.SaveAs(@selectedFileName + "\\" + name, PpSaveAsFileType.ppSaveAsJPG, MsoTriState.msoFalse);
                // Set only when the analysis succeeds; ConvertPocketFormat takes its folder from
                // here.
                strFilePath = @selectedFileName + "\\" + name;
            }
            catch (System.Exception ex)
            {
                // Any failure in opening, parsing or saving ends up here, after which finally
                // still closes PowerPoint.
                MessageBox.Show("This presentation has elements that is not compatible with current version");
                PresentationServer.mainForm.DumpException(ex);
            }
            finally
            {
                // Runs on success and on failure, so the presentation is closed and the PowerPoint
                // instance quits either way.
                shape = null;
                actionSetting = null;
                if (presentation != null)
                    presentation.Close();
                if (PowerPoint != null)
                    ((_Application)PowerPoint).Quit();
                presentation = null;
                PowerPoint = null;
            }
            // Example: a 4-slide file returns 4 even if a later step failed after the count was
            // read.
            return count;
        }

        /// <summary>
        /// Result of ConvertPocketFormat: the number of converted animation images and the folder
        /// they are in.
        /// </summary>
        internal struct data
        {
            internal int countAnims;
            internal string path;
            internal data(int countAnims, string path)
            {
                this.countAnims = countAnims;
                this.path = path;
            }
        }
        //pocket version
        internal data ConvertPocketFormat(bool IsRes320)
        {
            // Stays empty if the method fails before reading strFilePath, and is returned as it
            // is.
            string filePath = "";
            int count = 0;
            // Reset so the count covers only this conversion.
            countAnimsFiles = 0;
            try
            {
                filePath = strFilePath;
                // When the folder is missing, the conversions are skipped, but the info row is
                // still added and the XML is still written.
                if (System.IO.Directory.Exists(filePath))
                {
                    Size smallSize;
                    // The size is applied before the 270-degree rotation, so 320 by 240 images are
                    // stored as 240 by 320.
                    if (IsRes320)
                        smallSize = new Size(320, 240);
                    else
                        smallSize = new Size(240, 240);
                    // Holds the whole folder listing, including the Anim WMFs, which this first
                    // loop passes over.
                    string[] files = System.IO.Directory.GetFiles(filePath);
                    // By name, as Windows lists them: an old N.JPG is handled before SlideN.JPG overwrites it.
                    Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                    string nameFile = "";
                    //for forProgressBar
                    double j = Percent;
                    // Each of the two loops below moves the bar 25% over its files.
                    double firstj = 25.0 / files.Length;//press=25%
                    for (int i = 0; i < files.Length; i++)
                    {
                        j = j + firstj;
                        main.UpdateProgressBar(j);

                        string originalPath = files[i];
                        // Keeps the last six characters and drops a leading "e": "Slide3.JPG"
                        // becomes "3.JPG" and "Slide12.JPG" becomes "12.JPG".
                        nameFile = originalPath.Remove(0, originalPath.Length - 6);

                        if (nameFile.StartsWith("e"))
                        {
                            nameFile = nameFile.Remove(0, 1);
                        }
                        //Convertion JPG format
                        if (originalPath.EndsWith(".JPG"))
                        {
                            // The file stays locked while the image is open, which is why the
                            // image is disposed before the original is deleted.
                            System.Drawing.Image image = System.Drawing.Image.FromFile(Path.GetFullPath(files[i]));
                            Bitmap bigMap = new Bitmap(image, smallSize);
                            bigMap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            image.Dispose();
                            System.IO.File.Delete(originalPath);
                            // The shrunk, rotated slide is written under its short name, for
                            // example 3.JPG.
                            bigMap.Save(Path.GetFullPath(filePath + "\\" + nameFile), System.Drawing.Imaging.ImageFormat.Jpeg);
                            bigMap.Dispose();
                        }
                    }

                    //Convertion WMF format to JPG 
                    filePath = strFilePath;
                    // The folder is listed again because the first loop deleted and renamed files.
                    files = System.IO.Directory.GetFiles(filePath);
                    int indAnim = 0;
                    count = 0;
                    for (int i = 0; i < files.Length; i++)
                    {
                        j = j + firstj;
                        main.UpdateProgressBar(j);
                        string originalPath = files[i];
                        // The nth matching file is processed as Anim n, so AnimN is converted with
                        // size arrlist[N-1] whatever order the listing has.
                        if (originalPath.EndsWith(".wmf") && Path.GetFileName(originalPath).StartsWith("Anim"))
                        {
                            count++;
                            originalPath = filePath + "\\Anim" + Convert.ToString(count) + ".wmf";
                            System.Drawing.Image image = System.Drawing.Image.FromFile(Path.GetFullPath(originalPath));
                            Bitmap bigMap = new Bitmap(image, (Size)arrlist[indAnim]);
                            bigMap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            image.Dispose();
                            System.IO.File.Delete(originalPath);
                            bigMap.Save(Path.GetFullPath(filePath + "\\Anim" + count.ToString() + ".jpg"), System.Drawing.Imaging.ImageFormat.Wmf);
                            bigMap.Dispose();

                            //add to xml FileLenght
                            fileInfo = new FileInfo(filePath + "\\Anim" + count.ToString() + ".jpg");
                            // Animation rows were added in Anim number order, so row count-1
                            // belongs to AnimN; column 7 is FileLenght.
                            tableTAnimationElement.Rows[count - 1][7] = fileInfo.Length;
                            indAnim++;
                            countAnimsFiles++;
                        }
                    }//for

                }
                //add to xml PresentationInfo
                tablePresentationInfo.Rows.Add(new object[] {DateTime.Now,
                                                            countSlidesFiles,
                                                            count,
                                                            pptCreated});

                // The XML is named after the presentation and placed in its image folder, with the
                // schema included.
                ds.WriteXml(strFilePath + "\\" + name + ".xml", XmlWriteMode.WriteSchema);
                main.UpdateProgressBar(100);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("File error. Do not modify files when the program is running ");
                PresentationServer.mainForm.DumpException(ex);
                

            }
            // After a failure, this returns the count and path reached so far.
            return new data(count, filePath);
        }
    }
}
