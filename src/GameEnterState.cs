/*
 * Runs the startup loading screen before switching to Login. Enter resets the task table and
 * progress image and asks the server for notices. The HTTP reply may pop a chain of notice panels,
 * and until noticeOver is set, Update does nothing. After that, Update fills the bar by 0.1 per
 * frame past the halfway point, then runs one loading task per frame, with each success adding an
 * equal share of the remaining half. Once the bar is full it returns Login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BestHTTP;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 进入游戏状态
/// </summary>
public class GameEnterState : IGameState
{
    /// <summary>
    /// A task returns true when it has finished; false leaves processTaskNow unchanged so the same
    /// task runs again next frame.
    /// </summary>
    public delegate bool Callback();//注意这里有一个delegate关键字

    private GameStateType stateTo;

    Image progress;
    Dictionary<int, Callback> processEvent;//进度条事件对象
    private bool loading;
    private int processTaskNow = 1;//当前执行任务
    private int processTaskCount;//任务数量
    List<NoticeMsg> noticeList;//公告信息
    bool noticeOver;//公告弹窗是否结束

    public GameEnterState()
    {
        
    }


    /// <summary>
    /// 状态进入时调用
    /// </summary>
    public void Enter()
    {
        this.SetStateTo(GameStateType.Free);//先设置为false，加载完成后自动跳转

        loading = false;
        // A fresh dictionary on every Enter keeps Add from throwing on keys 1 and 2 already
        // present from an earlier visit.
        processEvent = new Dictionary<int, Callback>();

        processEvent.Add(1, loadingTask1);
        processEvent.Add(2, loadingTask2);
        // Task keys must run from 1 to processTaskCount without gaps, since Update indexes the
        // dictionary by processTaskNow.
        processTaskCount = processEvent.Count;
        processTaskNow = 1;//重置参数

        progress = GameMethod.CanvasMain.Find("FillBg/Fill").GetComponent<Image>();

        //加载公告
        noticeOver = false;
        // The reply arrives later; a failed request, an error reply, an empty list or a null result
        // still sets noticeOver, so loading continues.
        Singleton<HttpHelper>.Instance.getNotices(delegate(HTTPRequest request, HTTPResponse response) {
            if (response != null)
            {
                Debug.Log("result:" + response.DataAsText);
                try
                {
                    // Malformed JSON is treated like an empty list.
                    noticeList = JsonMapper.ToObject<List<NoticeMsg>>(response.DataAsText);
                }
                catch (JsonException)
                {
                    noticeList = null;
                }
                if (noticeList != null && noticeList.Count > 0)
                {
                    noticeOver = false;
                    NoticePop(0);
                }
                else
                {
                    noticeOver = true;
                }
            }
            else
            {
                noticeOver = true;
            }
        });
       

        //最后设置为true，状态机开始执行Update方法,不要再跳转了
        loading = true;
        
    }

    public void NoticePop(int index)
    {
        GameObject noticePanel = GameMethod.creatMainPanel("Prefab/Notice/NoticePanel");
        noticePanel.transform.SetAsLastSibling();
        noticePanel.transform.Find("notice").localScale = Vector3.zero;
        noticePanel.transform.Find("notice").DOScale(new Vector3(1, 1), 0.2f).SetEase(Ease.OutQuad);
        noticePanel.transform.Find("notice/Title").GetComponent<Text>().text = noticeList[index].title;
        // Turns the literal backslash sequences in the stored text into a real newline and an
        // ideographic space; the list entry itself is overwritten.
        noticeList[index].content = noticeList[index].content.Replace("\\n", "\n");
        noticeList[index].content = noticeList[index].content.Replace("\\u3000", "\u3000");
        noticePanel.transform.Find("notice/ScrollRect/Content").GetComponent<Text>().text = noticeList[index].content; 
        //确定按钮
        EventTriggerListener.Get(noticePanel.transform.Find("notice").gameObject).onClick = (GameObject close) => {
            UnityEngine.Object.Destroy(noticePanel);
            if(index + 1 < noticeList.Count)
            {
                NoticePop(index+1);
            }
            else
            {
                noticeOver = true;
            }
        };
        //遮罩按钮
        EventTriggerListener.Get(noticePanel.transform.Find("Mask").gameObject).onClick = (GameObject close) => {
            UnityEngine.Object.Destroy(noticePanel);
            if (index + 1 < noticeList.Count)
            {
                NoticePop(index+1);
            }
            else
            {
                noticeOver = true;
            }
        };
    }



    /// <summary>
    /// 状态退出时调用
    /// </summary>
    public void Exit()
    {
    }

    /// <summary>
    /// 固定时间调用
    /// </summary>
    /// <param name="fixedDeltaTime"></param>
    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    /// <summary>
    /// 获取当前状态类型
    /// </summary>
    /// <returns></returns>
    public GameStateType GetStateType()
    {
        return GameStateType.GameEnter;
    }

    /// <summary>
    /// 状态之间跳转
    /// 每一帧都调用，传入一个类型，状态机知道将要跳转的状态，那么它会自动调用GetStateTo获取将要跳转的状态
    /// </summary>
    /// <param name="gsType"></param>
    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }


    /// <summary>
    /// 状态机每一帧都调用，
    /// 通过该方法把下一个状态放回状态机
    /// </summary>
    /// <param name="fDeltaTime"></param>
    /// <returns></returns>
    public GameStateType Update(float fDeltaTime)
    {
        // Both flags must hold: loading is set at the end of Enter, and noticeOver once the
        // notices are done or absent.
        if (loading && noticeOver)
        {
            if (progress.fillAmount >= 1.0f)
        {
            SetStateTo(GameStateType.Login);
        }
        else if (progress.fillAmount <= 0.5f)
        {
            // Starting from an empty bar, this adds 0.1 per frame until the fill passes 0.5.
            progress.fillAmount = progress.fillAmount + 0.1f;//先假设加载前50%进度
        }
        else
        {
            if (processEvent[processTaskNow]())
            {
                processTaskNow++;
                //根据当前任务执行情况来更新进度条,总进度是50%，剩下50%由自身更新
                progress.fillAmount = progress.fillAmount + (0.5f / processTaskCount);

                Debug.Log("当前执行到任务:" + processTaskNow);
                // With two tasks each success adds 0.25; after the second, processTaskNow is 3,
                // the fill is forced to 1, and the check above returns Login on the next frame.
                if (processTaskNow > processTaskCount)
                {
                    Debug.Log("加载完成");
                    progress.fillAmount = 1;
                }
            }
        }
        }
        
        //返回跳转的状态
        return stateTo;
    }



    bool loadingTask1()
    {
        return true;
    }

    bool loadingTask2()
    {
        return true;
    }
}
