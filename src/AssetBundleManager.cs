using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AssetBundleManager : Day7SDK.Singleton<AssetBundleManager>
{

    // 다운로드 delegate function
    public delegate void OnDownLoadNotification();
    public delegate void OnDownLoadProgress(float f, int index, int totalSize);

    public OnDownLoadProgress downloadProgress { get; set; }
    public OnDownLoadNotification downloadComplete { get; set; }
    public OnDownLoadNotification downloadFailed { get; set; }

    public bool isStop;
    // 에셋번들 풀. 모든 에셋번들을 이곳에 보관한다. 키값은 해당 번들 파일명
    Dictionary<string, AssetBundle> assetPool = new Dictionary<string, AssetBundle>();
    public Dictionary<string, Sprite> mSpriteImg = new Dictionary<string, Sprite>();

    #region Asset Downloader

    // 단일 에셋번들 요청
    // 에셋번들을 다운로드 하는 함수
    // 꼭 코루틴으로 호출해서 이 함수가 종료.. 즉 다운로드가 끝날때까지 기다려줘야한다.
    // 이유는 네트워크에서 에셋번들을 다운받는 작업을 하기 때문에 비동기적으로 동작하기 때문. 더 정확히는 단일스레드이기때문에. 
    public IEnumerator assetBundleRequest(string path, int version)
    {
        // 캐싱이 준비될떄까진 기다린다.. 버전 가져오기전에 기다려달라는거.. 
        // 또는 개발자가 AssetBundleManager 프리팹을 이 ui씬에 갯가하자마자 호출해줘야함...
        while (!Caching.ready)
        {
            yield return null;
        }

        isStop = false;

        // 이 assetBundleManager에 에셋이 포함된 에셋번들은 이미 존재 할 수도
        if (assetPool.ContainsKey(path))
            yield break;

        // 에셋번들 다운로드. 캐싱해서 에셋번들 다운로드. WWW 클래스 사용 필요
        using (WWW asset = WWW.LoadFromCacheOrDownload(path, version))
        {
            Debug.LogError("에셋 로드 : " + asset.url);

            // 에셋 번들이 다운로드가 완료될때시까지 
            while (!asset.isDone)
            {
                // 다운로드 상태를 표시해준다
                var p = asset.progress;

                // 다운로드 콜백 호출 이때 다운로드 상태를 넘겨줘도됨. f == 다운로드 상태
                if (p > 0 && downloadProgress != null)
                    downloadProgress(p, 1, 1);

                yield return null;

                if (isStop)
                {
                    if (downloadFailed != null)
                        downloadFailed();

                    yield break;
                }
            }

            yield return asset;

            if (asset.error != null)
            {
                Debug.Log("error: " + asset.error.ToString());

                // 다운로드 에러 발생
                if (downloadFailed != null)
                    downloadFailed();

                yield break;
            }


            // 에셋번들 풀에 다운로드가 완료된 에셋번들을 필요한 상황에서 언제든 꺼낼수 있도록 포관한다..
            assetPool.Add(path, asset.assetBundle);
        }

        if (downloadComplete != null) {
            Debug.LogError("다운로드 완료!");
            downloadComplete();
        }
    }


    // 에셋번들 여러개를 다운로드 하는 함수. 마찬가지로 코루틴으로 해당 함수를 종료해줘야한다.
    public IEnumerator assetBundleRequestArray(string[] path, int version, string[] fileName)
    {

        // 캐싱이 준비될떄까진 기다린다.. 버전 가져오기전에 기다려달라는거.. 
        // 또는 개발자가 AssetBundleManager 프리팹을 이 ui씬에 갯가하자마자 호출해줘야함...
        while (!Caching.ready)
        {
            yield return null;
        }

        isStop = false;

        for (int i = 0; i < path.Length; i++)
        {
            // 에셋번들 애초에 중복 처리를 방지해준다
            if (assetPool.ContainsKey(path[i]) || assetPool.ContainsKey(fileName[i]))
                continue;

            using (WWW asset = WWW.LoadFromCacheOrDownload(path[i], version))
            {
                while (!asset.isDone)
                {
                    var p = asset.progress;

                    if (p > 0 && downloadProgress != null)
                        downloadProgress(p, i + 1, path.Length);

                    yield return null;

                    if (isStop)
                    {
                        if (downloadFailed != null)
                            downloadFailed();

                        yield break;
                    }
                }

                yield return asset;

                if (asset.error != null)
                {
                    Debug.Log("error: " + asset.error.ToString());

                    // 다운로드 에러 발생
                    if (downloadFailed != null)
                        downloadFailed();

                    yield break;
                }

                if(assetPool.ContainsKey(fileName[i]) == false)
                {
                    assetPool.Add(fileName[i], asset.assetBundle);
                }

            }
        }

        if (downloadComplete != null)
            downloadComplete();
    }


    #endregion

    #region Asset Data Management

    // 모든 풀에 다운로드가 완료된 에셋번들에서 에셋 가져오기
    public Object getObject(string name, System.Type type)
    {
        if (name == string.Empty || name == null)
        {
            return null;
        }
        Dictionary<string, AssetBundle>.Enumerator enumerator = assetPool.GetEnumerator();

        // 모든 곳에 존재 하는 에셋번들을 뒤져서 에셋 찾기
        while (enumerator.MoveNext())
        {
            AssetBundle asset = enumerator.Current.Value;

            Object obj = asset.LoadAsset(name, type);

            // 에셋번들로 부터 에셋 찾기!
            if (obj != null)
                return obj;
        }

        return null;
    }

    public Object getObject(string filetName, string name, System.Type type)
    {
        if (name == string.Empty || name == null)
        {
            return null;
        }

        AssetBundle asset = assetPool[filetName];

        Object obj = asset.LoadAsset(name, type);

        // 에셋번들로 부터 에셋 찾기!
        if (obj != null)
            return obj;

        return null;
    }
    #endregion

    #region Pool Management
    // 풀 제거 함수
    public void unloadPool()
    {
        Dictionary<string, AssetBundle>.Enumerator enumerator = assetPool.GetEnumerator();

        while (enumerator.MoveNext())
        {
            AssetBundle asset = enumerator.Current.Value;
            asset.Unload(false);
        }
        
        assetPool.Clear();
    }
    #endregion
}
